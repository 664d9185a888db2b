/*
 * A damageable building with scaled health. Each instance adds itself to totalStructures. On
 * enable, health is reset and the gun stays hidden until gunDelay has passed. Hits count only
 * while the building is on screen. Non-lethal hits make it blink. A lethal hit adds to the combo
 * and runs Destroy, which disables collision and the gun, shakes the camera, fires a series of
 * explosions, swaps the model for the corpse, drops credits and counts the building as destroyed.
 * Update caches the screen position that hit and the credit drop use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructableBuilding : MonoBehaviour, IDamageable<float>
{
	
	private float activeTime;
	private Vector2 screenPos;
	public GameObject model;
	public GameObject corpse;
	public GameObject gun;
	public GameObject explosion_position;
	public float gunDelay;
	private Transform _transform;
	private CommonScript _cmn;
	private bool active;
	private float health;
	private float max_hp=1500;
	private List<Material> model_materials;
	private List<Material> model_ilumin_materials;
	private List<Color> model_ilumin_original_colors;
	private List<Color> model_original_colors;
	private bool isRunning;
	/// <summary>
	/// True while the destroy sequence runs; it blocks a second Destroy and stops the gun from
	/// being re-enabled.
	/// </summary>
	private bool destroyPrepinac=false;
	public AudioClip explosionAudio;

	void Awake ()
	{
		_transform = transform;
        _cmn = CommonScript.Instance;
		initModelMaterials ();
        _cmn.totalStructures++;
	}

	public void setHP(float _hp)
	{
        // Sets only max_hp; health takes the new value on the next OnEnable.
        max_hp = _cmn.getScaledValue (_hp, PlayerData.healthScaleStart,PlayerData.healthScalePercentage);
	}

	private void Start ()
	{

	}

	void OnEnable ()
	{
		activeTime = 0;
		if(gun)
		{
			gun.SetActive(false);
		}
		active = true;
		health = max_hp;
	}
	
	void OnDisable ()
	{
		active = false;
	}

	void Update ()
	{
		// The timer stops once gunDelay has passed, so the gun is turned on at most once per
		// enable, and never if destruction has begun.
		if (health > 0 && activeTime <= gunDelay) {
			activeTime += _cmn.scaledDelta;
			if (activeTime > gunDelay && !destroyPrepinac) {
				if(gun)
				{
					gun.SetActive(true);
				}
			}
		}
		screenPos = Camera.main.WorldToScreenPoint (_transform.position);
	}

	void initModelMaterials ()
	{
		// Only materials using this shader are tinted; the original colors are stored at matching
		// indices so they can be restored.
		model_materials = CommonScript.getObjectMaterials (gameObject, "Legacy Shaders/Diffuse");
		model_original_colors = new List<Color> ();
		model_original_colors.Clear ();
		for (int i = 0; i < model_materials.Count; i++) {
			model_original_colors.Add (model_materials [i].color);
		}
	}

	void setOriginalColors ()
	{
		for (int i = 0; i < model_materials.Count; i++) {
			model_materials [i].SetColor ("_Color", model_original_colors [i]);
		}
	}

	void setBlinkColors ()
	{
		Color col = new Color (1, 0, 0, 1);
		for (int i = 0; i < model_materials.Count; i++) {
			model_materials [i].color = _cmn.blinkColor;
		}
	}

	IEnumerator Blink ()
	{
		isRunning = true;
		setBlinkColors ();
		yield return new WaitForSeconds (CommonScript.Instance.blinkDuration);
		setOriginalColors ();
		isRunning = false;
	}

	public void hit (float dmg)
	{
		// Hits on an off-screen building are ignored.
		if (_cmn.isPoinInScreen (screenPos)) {
			health -= dmg;
			// Once destruction has begun, later hits take the else branch and only blink.
			if (health <= 0 && !destroyPrepinac) {
                ComboManager.Instance.addCombo();
				StartCoroutine (Destroy ());
			} else {
				
				StartCoroutine (Blink ());
			}
		}
	}

	public Vector2 getScreenPos ()
	{
		return screenPos;
	}

	public bool isActive ()
	{
		return active;
	}

	public void stopCollide ()
	{
		gameObject.GetComponent<check2Dcollision>().enabled =false;
	}

	IEnumerator Destroy ()
	{
		// A random factor of 1 to 1.8 scales the camera shake and every explosion below.
		float explosionScale = Random.Range(1f,1.8f);
		destroyPrepinac = true;
		stopCollide ();
		if(gun)
		{
			gun.SetActive(false);
		}
		CommonScript.Instance.camScript.shakeCam (0.2f*explosionScale, 5f*explosionScale);
		float randomPos = 200;
		// The three offset explosions center on the explosion_position child when it is set; the
		// debris and fragment explosions use the building's own position.
		Vector3 _pos = _transform.position; 
		if(explosion_position != null)
		{
			_pos = explosion_position.transform.position;
		}
		CommonScript.Instance.addExplosion (_transform.position, 20000*explosionScale, ExplosionType.DEBRIS);
		CommonScript.Instance.addExplosion (_transform.position, 1*explosionScale, ExplosionType.FRAGMENT);
		_cmn.playSoundByDistance (explosionAudio, Vector3.Distance (_cmn.player.transform.position, _transform.position));
		for(int i=0;i<3;i++)
		{
			CommonScript.Instance.camScript.shakeCam (0.15f*explosionScale, 4f*explosionScale);
			CommonScript.Instance.addExplosion (new Vector3 (
                _pos.x + Random.Range (-randomPos, randomPos), 
                _pos.y + Random.Range (-randomPos, randomPos),
                _pos.z + Random.Range (-randomPos, randomPos)), 
                4000 * explosionScale, 
                ExplosionType.ENEMY_02);
            CommonScript.sleep(0.001f,0.05f);
			// On the second pass the corpse replaces the model.
			if(i==1)
			{
				corpse.SetActive(true);
				model.SetActive (false);
			}
			// Integer Random.Range excludes the upper bound, so the wait is 50 to 99 ms.
			yield return new WaitForSeconds (Random.Range (50, 100) / 1000f);
		}
		Vector2 screenPos = Camera.main.WorldToScreenPoint (_transform.position);
		// A coin count is drawn from an interval based on PlayerData.buildingCredits, and the
		// credits spawn at the building's current screen position.
		Vector2 interval = _cmn.getCoinInterval(PlayerData.buildingCredits);
        Pool.Instance.addCredits (screenPos, 30, _cmn.getRandomCoinCount((int)interval.x,(int) interval.y), CreditType.CREDIT);
		yield return new WaitForSeconds (0.1f);
		active = false;
        _cmn.structuresDestroyed++;
		destroyPrepinac = false;
	}

	/// <summary>
	/// Every building returns the same general collision damage.
	/// </summary>
	public float getCollisionDamage ()
	{
        return PlayerData.generalCollisionDmg;
	}
}
