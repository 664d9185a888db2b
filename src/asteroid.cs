/*
 * Configures an asteroid from its parent's scale, which sets collision damage, collider bounds,
 * screen shake and, above scale 1, health. The parent's MotionScript carries it along Z, and the
 * whole parent is deactivated once it passes z -10000. Awake caches the components and the base
 * health so that each OnEnable can recompute these values when the asteroid is reused.
 */
using UnityEngine;

public class asteroid : MonoBehaviour {

	Transform _transform;

	Rigidbody _rigidbody;
	public DestructablePart destructablePart;
	public check2Dcollision check2Dcollision;
	public MotionScript motionScript;

	Transform corpse;
	float baseHealth;


	void Awake(){
		_transform = transform;

		_rigidbody =gameObject.GetComponent<Rigidbody>();
		setRandomRotation(1);

		motionScript = _transform.parent.gameObject.GetComponent<MotionScript>();
		destructablePart = gameObject.GetComponent<DestructablePart>();
		baseHealth = destructablePart.health;
		check2Dcollision = gameObject.GetComponent<check2Dcollision>();
		destructablePart.setCollisionDamage (PlayerData.asteroidCollisionDmg * _transform.parent.localScale.x);

		check2Dcollision.colliderBounds  = new Vector2(40 * _transform.parent.localScale.x, 40 * _transform.parent.localScale.x);
		corpse = _transform.FindChild("corpse");
	}

	void OnEnable(){
		_transform.localPosition = Vector3.zero;
		destructablePart.setCollisionDamage (PlayerData.asteroidCollisionDmg * _transform.parent.localScale.x);

		if (_transform.parent.localScale.x <= 1) {
			destructablePart.screenShake = false;
		} else {
			destructablePart.screenShake = true;
		}

		if (_transform.parent.localScale.x > 1) {
			// Health is computed from the cached base rather than the current value, so repeated
			// enables don't compound it; for example, base 100 at scale 2 gives 1000.
			destructablePart.health = baseHealth * (_transform.parent.localScale.x * 5);
		}



		foreach (Transform t in corpse) {
			if (!t.name.Equals("particle")) {
				DestructablePart dp = t.gameObject.GetComponent<DestructablePart>();
				// Each corpse piece except the one named particle gets a third of the damage and
				// no shake.
				dp.setCollisionDamage (PlayerData.asteroidCollisionDmg/3 * _transform.parent.localScale.x);
				dp.screenShake = false;
			}

		}
	}

	// Update is called once per frame
	void Update () {
		if (_transform.position.z < - 10000) {
			_transform.parent.gameObject.SetActive(false);
		}

	
	}

	public void setValues(float speed){
		motionScript.speed.z =  -speed * 1000 ;
	}

	void setRandomRotation(float value){
		_rigidbody.angularVelocity =  new Vector3( Random.Range(-value,value),Random.Range(-value,value),Random.Range(-value,value));
	}
}
