/*
 * Runs a ground cannon enemy that turns toward the player and fires two-shot bursts. Awake counts
 * it once as a structure, saves its material colors for hit flashes and sets scaled health, which
 * OnEnable resets again. Update stores the screen position and starts ActivateGun once the player
 * comes within activeDistance along z. While the cannon is intact, the tower keeps turning toward
 * the player about yaw. hit drains health and either flashes the model with Blink or, at zero,
 * scores the kill and runs Destroy, which pays credits, spawns explosions and swaps in the corpse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CannonScript_1 : MonoBehaviour, IDamageable <float> {
 
    public GameObject shot;
    public GameObject corpse;
    private GameObject tower;
    private GameObject towerBase;
	
	[HideInInspector]
    public EnemyGun emitter_1; 
    
    private GameObject player, look_direction, explosion_position;
    private Transform _transform;
    
    [HideInInspector]
    public Vector2 screenPos;
    
    /// <summary>
    /// active latches once the gun starts and is never cleared; _active is what isActive reports
    /// and is cleared on enable, disable and death.
    /// </summary>
    bool active;
	bool destroyed;
    float deltaTime;
	cameraScript camScript;
	check2Dcollision collisionScript;
	
    bool _active;
    
    CommonScript _cmn;
    
    private List<Material> model_materials;
	private List<Color> model_original_colors;
	public AudioClip explosionAudio;
    public float gunDelay;
   
    private float scaledDelta;
    bool isRunning;
   
    public float activeDistance = 5000;

    public float delay = 0.5f;
    public float health = 800;
	
	/// <summary>
	/// Ensures this instance adds to totalStructures only once.
	/// </summary>
	private bool addTotal = true;
	
	void Awake () {
		_cmn = CommonScript.Instance;
		if (addTotal) {
			_cmn.totalStructures++; 
			addTotal = false;
		}
		player = _cmn.player;
		camScript = Camera.main.gameObject.GetComponent<cameraScript>();
		collisionScript = gameObject.GetComponent<check2Dcollision>();
        // Only materials using the named shader are flashed; their colors are saved in the same
        // order so Blink can restore each by index.
        model_materials = CommonScript.getObjectMaterials(this.gameObject, "Legacy Shaders/Diffuse");
        
        model_original_colors = new List<Color>();
        model_original_colors.Clear();
        for(int i = 0; i < model_materials.Count; i++){
        	model_original_colors.Add(model_materials[i].color);
        }
		
		health = _cmn.getScaledValue(PlayerData.BurstHP, PlayerData.healthScaleStart, PlayerData.healthScalePercentage);

	}
	
	void Start () {
		_transform = transform;
		emitter_1 = _transform.FindChild("cannon_tower/gun/enemy_gun").gameObject.GetComponent("EnemyGun") as EnemyGun;
		explosion_position = _transform.FindChild("explosion_position").gameObject;
		tower = _transform.FindChild("cannon_tower").gameObject;
		towerBase = _transform.FindChild("base").gameObject;
		look_direction = _transform.FindChild("look_direction").gameObject;
	}
	
	void OnEnable () {
		_active = false;
		// Health is set again here because OnEnable runs after Awake and on every re-enable.
		health = _cmn.getScaledValue(PlayerData.BurstHP, PlayerData.healthScaleStart, PlayerData.healthScalePercentage);
		if (collisionScript) collisionScript.enabled = true;
	}
	
	void OnDisable () {
		_active = false;
		if (collisionScript) collisionScript.enabled = false;
	}
	
	public bool isActive() {
		return _active;
	}
	
	void Update () {
		// Refreshed every frame because Destroy spawns the credits at this screen position.
		screenPos = (Vector2)Camera.main.WorldToScreenPoint(_transform.position);
		scaledDelta = _cmn.scaledDelta;
		if (!active) {
			// Only the z distance counts, x and y are ignored. Example: activeDistance 5000,
			// player z 1000, cannon z 5500 gives 4500 and activates.
			if (Mathf.Abs(player.transform.position.z - _transform.position.z) < activeDistance) {
				_active = true;
				active = true;
				StartCoroutine(ActivateGun());
			}
		} else {
			if (!destroyed) {
				// Missing child references are looked up again on the next frame instead of being
				// used.
				if (look_direction) {
			        look_direction.transform.LookAt(player.transform);
				} else {
					look_direction = gameObject.transform.FindChild("look_direction").gameObject;
				}
				if (tower) {
					// Moves 5% of the way toward the player's direction each frame, scaled by
					// Time.timeScale, then drops pitch and roll so the tower only turns about yaw.
					tower.transform.rotation = Quaternion.Slerp(tower.transform.rotation, look_direction.transform.rotation, 0.05f * Time.timeScale);
					tower.transform.rotation = Quaternion.Euler(0, tower.transform.rotation.eulerAngles.y, 0);
				} else {
					tower = gameObject.transform.FindChild("cannon_tower").gameObject;
				}
				
				deltaTime += scaledDelta;
			}
		}
	}

    public void hit(float dmg) {
        // Damage is ignored before activation and while Destroy is running.
        if (active && !isRunning) {
        	health -= dmg;
        	if (health <= 0) {
				_cmn.structuresDestroyed++;
				ComboManager.Instance.addCombo();
				_active = false;
				// ActivateGun's loop also checks health before each shot, so it stops firing once
				// health is at or below zero.
				StopCoroutine("ActivateGun");
        		StartCoroutine("Destroy");
        	} else {
				StartCoroutine("Blink");
			}
        }
    }
	private IEnumerator Destroy () {
		StopCoroutine("ActivateGun");
		_cmn.playSoundByDistance(explosionAudio, Vector3.Distance(_cmn.player.transform.position, _transform.position));
		isRunning = true;
		// A random factor from 0.5 to 1.5 scales every camera shake and explosion size in this
		// sequence.
		float explosionScale = Random.Range(0.5f, 1.5f);
		Vector2 interval = _cmn.getCoinInterval(PlayerData.buildingCredits);
		Pool.Instance.addCredits(screenPos, 30, _cmn.getRandomCoinCount((int)interval.x, (int)interval.y), CreditType.CREDIT);
		stopCollide();
		destroyed = true;
		
		CommonScript.Instance.camScript.shakeCam(0.2f * explosionScale, 5 * explosionScale);
		
		float randomPos = 200;
		Vector3 _pos = _transform.position;
		// The explosion_position child, when present, centers only the three scattered blasts; the
		// first two blasts use the cannon's own position.
		if (explosion_position != null) {
			_pos = explosion_position.transform.position;
		}
		CommonScript.Instance.addExplosion(_transform.position, 20000 * explosionScale, ExplosionType.DEBRIS);
		CommonScript.Instance.addExplosion(_transform.position, 1 * explosionScale, ExplosionType.FRAGMENT);
		for (int i = 0; i < 3; i++) {
			CommonScript.Instance.camScript.shakeCam(0.2f * explosionScale, 5 * explosionScale);
			CommonScript.Instance.addExplosion(new Vector3(_pos.x + Random.Range(-randomPos, randomPos),
														   _pos.y + Random.Range(-randomPos, randomPos),
														   _pos.z + Random.Range(-randomPos, randomPos)), 4000 * explosionScale, ExplosionType.ENEMY_02);
			// On the middle pass the model is darkened and the tower and base are hidden in favor
			// of the corpse.
			if (i == 1) {
				CommonScript.changeSpecularShaderColor(this.gameObject, new Color(0.1f, 0.1f, 0.1f));
				tower.SetActive(false);
				towerBase.SetActive(false);
				corpse.SetActive(true);
			}
			// The int overload of Random.Range excludes 100, so each pause is 50 to 99 ms.
			yield return new WaitForSeconds(Random.Range(50, 100) / 1000f);
		}
		isRunning = false;
	}
	
	public Vector2 getScreenPos () {
		return screenPos;
	}
	
	public void stopCollide() {
    	((check2Dcollision) gameObject.GetComponent(typeof(check2Dcollision))).enabled = false;
    }
	
	/// <summary>
	/// Sets each material to blinkColor, then restores the saved color at the same index after
	/// blinkDuration.
	/// </summary>
	private IEnumerator Blink () {
		for ( int i = 0; i < model_materials.Count; i++ ) {
            model_materials[i].color = _cmn.blinkColor;
        }
        yield return new WaitForSeconds(CommonScript.Instance.blinkDuration);
        for ( int i = 0; i < model_materials.Count; i++ ) {
            model_materials[i].SetColor("_Color", model_original_colors[i]);
        }
	}
    
    /// <summary>
    /// After gunDelay and a 1 s wind-up, the cannon fires two shots 0.5 s apart, then rests 2 s, so
    /// one burst every 2.5 s.
    /// </summary>
    private IEnumerator ActivateGun () {
        yield return new WaitForSeconds(gunDelay);
        GetComponent<Animation>()["cannon_1"].speed = 3f;
        yield return new WaitForSeconds(1.0f);
        while(health > 0) {
            if(health > 0) {
            	emitter_1.emmit();
            	GetComponent<Animation>().Play("cannon_1");
            }
            yield return new WaitForSeconds(0.5f);
            if(health > 0) {
            	emitter_1.emmit();
            	GetComponent<Animation>().Play("cannon_1");
            }
            yield return new WaitForSeconds(2.0f);
        }
    }
    
	public float getCollisionDamage() {
		return PlayerData.generalCollisionDmg;
	}
} 
