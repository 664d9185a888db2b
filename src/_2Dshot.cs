/*
 * Moves a projectile along its local Y axis every frame, at a speed scaled by the screen width
 * ratio and by game time, and deactivates it once it leaves the shooting area. Awake fixes its
 * resting scale from the screen ratio and then removes its collider. With startScale set, each
 * enable restarts the shot small and grows it back to that scale.
 */
using UnityEngine;

public class _2Dshot : MonoBehaviour {

	[HideInInspector]
	public Transform _transform;

	public float speed = 1200;
	[HideInInspector]
	public bool active = false;
	public bool startScale = false;

	[HideInInspector]
	public float damage = 70;

	private tk2dSprite _sprite;

	float width,height;

	float scaledDelta;

	float scale;
	float defaultScale;

	GameObject particlesObj;
	ParticleSystem particles;
	CommonScript _cmn;

	// Use this for initialization
	void Start () {
	
	}

	void Awake(){
		_cmn  = CommonScript.Instance;
		
		_transform = transform;
		_sprite = gameObject.GetComponent<tk2dSprite>();
		
		width = _sprite.GetComponent<Collider>().bounds.size.x;
		height = _sprite.GetComponent<Collider>().bounds.size.y;

		// Resting scale grows with the screen width ratio; for example, a local scale of 1 with
		// ratioW 2 gives 3.
		scale = _transform.localScale.x * CommonScript.Instance.ratioW * 1.5f;
		defaultScale = scale;

		_transform.localScale = new Vector3(scale,  scale ,  _transform.localScale.z) ;
		
		
		Destroy(gameObject.GetComponent<Collider>());
	}

	

	void OnEnable(){
		if (startScale) {
			scale = 0.2f;
			_transform.localScale = new Vector3(scale,  scale ,  _transform.localScale.z) ;
		}
	}

	void OnDisable(){
	}

	
	// Update is called once per frame
	void Update () {

		// Growth is 30 units per scaled second, clamped so the scale never passes defaultScale.
		if (scale < defaultScale && startScale) {
			scale += 30 * _cmn.scaledDelta;
			if (scale > defaultScale) {
				scale = defaultScale;
			}


			_transform.localScale = new Vector3(scale,  scale ,  _transform.localScale.z) ;
		}


		
		_transform.Translate (0,  speed * _cmn.scaledDelta * _cmn.ratioW,0);

		//margin
		if (!_cmn.isPoinInShootingArea(new Vector2(_transform.position.x, _transform.position.y))) {
			gameObject.SetActive(false);
			active = false;
		}
	}

	public void setDamage(float dmg){
		damage = _cmn.getScaledValue(dmg, PlayerData.damageScaleStart, PlayerData.damageScalePercentage);
	}
}
