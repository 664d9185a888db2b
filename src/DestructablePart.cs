/*
 * A damageable part of a larger object. Its inspector health is scaled once in Awake, and optional
 * direct children named "explosion_position" and "corpse" are looked up. Hits while active reduce
 * health and blink the part. At zero, Destroy runs once: it removes disableOnDestroy, fires
 * explosions, drops credits, and then either deactivates the part and shows its corpse, or leaves
 * it darkened with collision and the script disabled, depending on the destroy flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructablePart : MonoBehaviour, IDamageable<float>
{
	public float health;
	private Vector2 screenPos;
	private Transform _transform;
	private bool _active = true;
	public bool destroy= true;
	private CommonScript _cmn;
	private List<Material> model_materials;
	private List<Color> model_original_colors;
	private Transform explosionPosition;
	public float explosionScale = 1f;
	public string explosionSound=string.Empty;
	public bool screenShake=true;
	public GameObject disableOnDestroy;
	public int creditsDrop;
	[HideInInspector]
	public Transform corpse;
	private check2Dcollision collision;
	[HideInInspector]
	public float max_hp;

	/// <summary>
	/// -1 is a sentinel meaning the general collision damage applies.
	/// </summary>
	private float collisionDamage=-1;

	private bool isRunning;

	void Awake ()
	{
		_cmn = CommonScript.Instance;
		_transform = transform;
		model_materials = CommonScript.getObjectMaterials (gameObject, "Legacy Shaders/Diffuse");
		model_original_colors = new List<Color> ();
		model_original_colors.Clear ();
		for (int i = 0; i < model_materials.Count; i++) {
			model_original_colors.Add (model_materials [i].color);
		}
		
		explosionPosition = _transform.FindChild ("explosion_position");
		// Hidden until the part is destroyed.
		corpse = _transform.FindChild("corpse");
		if(corpse)
		{
			corpse.gameObject.SetActive(false);
		}
		if (explosionPosition == null) {
			explosionPosition = _transform;
		}
		// max_hp records the scaled starting health.
		health = _cmn.getScaledValue (health, PlayerData.healthScaleStart, PlayerData.healthScalePercentage);
		max_hp = health;
		collision = gameObject.GetComponent<check2Dcollision>();
	}

	private void Start ()
	{

	}

	void OnEnable ()
	{
		_active = true;
	}

	void OnDisable ()
	{
		_active = false;
	}

	void Update ()
	{
		screenPos = Camera.main.WorldToScreenPoint (_transform.position);
	}

	public void hit (float dmg)
	{
		
		// _active goes false on death and on disable, so those hits are ignored.
		if (_active) {
			health -= dmg;
			if (health <= 0) {
				// isRunning keeps a second Destroy from starting while one is in progress.
				if(!isRunning)
                {
					StartCoroutine (Destroy (destroy));
                }
				_active = false;
			} 
			// The killing hit blinks as well.
			StartCoroutine (Blink ());
		}
	}
	
	public void stopCollide ()
	{
	}

	public Vector2 getScreenPos ()
	{
		return screenPos;
	}

	IEnumerator Destroy (bool dest)
	{
		if (disableOnDestroy)
		{
			Object.Destroy(disableOnDestroy);
		}
		isRunning = true;
		float randomPos = 300;
        if (screenShake) { CommonScript.Instance.camScript.shakeCam(0.2f * explosionScale, 5f * explosionScale); }
        _cmn.playSound(_cmn.defaultExplosion,1f);
		// The count is 1 + (int)explosionScale, so a scale of 1 gives 2 and 2.5 gives 3, each
		// placed within ±300 of the renderer bounds center.
		for (int i = 0; i < 1 + (int)explosionScale; i++) {
			CommonScript.Instance.addExplosion(new Vector3(GetComponent<Renderer>().bounds.center.x + Random.Range(-randomPos, randomPos),
		    GetComponent<Renderer>().bounds.center.y + Random.Range(-randomPos, randomPos),
			GetComponent<Renderer>().bounds.center.z + Random.Range(-randomPos, randomPos)),2000 * explosionScale, ExplosionType.ENEMY_01);
		}
		CommonScript.Instance.addExplosion(explosionPosition.position, 0.6f * explosionScale, ExplosionType.FRAGMENT);
		yield return new WaitForSeconds (0.1f);
		if(creditsDrop > 0)
		{
            // Only 30% is dropped, and the field is overwritten, so 100 becomes 30.
            creditsDrop = (int)(creditsDrop * 0.3f);
			Vector2 interval = _cmn.getCoinInterval(creditsDrop);
            Pool.Instance.addCredits(screenPos, 30, _cmn.getRandomCoinCount((int)interval.x, (int)interval.y), CreditType.CREDIT);
		}
        if (dest)
        {
            if(corpse)
            {
				resetBlink();
				// Reparented before this object is deactivated, so the corpse stays active while
				// its former parent is off. resetBlink restores the colors first.
				corpse.parent = _transform.parent;
				corpse.gameObject.SetActive(true);
            }
            gameObject.SetActive(false);
        }else
        {
            StopCoroutine("Blink");
            // Waits 0.1 s, the length of one Blink, so that Blink's resetBlink does not overwrite
            // the dark gray set next.
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < model_materials.Count; i++)
            {
                model_materials[i].SetColor("_Color", new Color(0.2f, 0.2f, 0.2f, 1));
            }
            collision.enabled = false;
			// Disabling the script stops Update, and OnDisable leaves _active false.
			enabled = false;
        }
		isRunning = false;
	}

	public bool isActive ()
	{
		return _active;
	}

	IEnumerator Blink ()
	{
		for (int i = 0; i < model_materials.Count; i++) {
			model_materials [i].color = _cmn.blinkColor;
		}
		yield return new WaitForSeconds (0.1f);
		resetBlink ();
	}

	void resetBlink ()
	{
		for (int i = 0; i < model_materials.Count; i++) {
			model_materials [i].SetColor ("_Color", model_original_colors [i]);
		}
	}

	public float getCollisionDamage ()
	{
		// Falls back to the general damage until setCollisionDamage has been called.
		if(collisionDamage==-1)
			return PlayerData.generalCollisionDmg;
		else
			return collisionDamage;
	}

	public void setCollisionDamage(float _dmg)
	{
		collisionDamage = _dmg;
	}
}
