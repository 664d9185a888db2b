/*
 * A fan blade. The check2Dcollision (COLLIDER) of its 2D collider child hands it the hits of the player's
 * shots; when its health is gone the blade blows up and is switched off, which opens the way through the fan.
 */
using UnityEngine;

public class LamelScript : MonoBehaviour, IDamageable<float>
{
	public float health = 500;

	private Transform _transform;
	private CommonScript _cmn;

	void Awake () {
		_cmn = CommonScript.Instance;
		_transform = transform;
		health = _cmn.getScaledValue(health, PlayerData.healthScaleStart, PlayerData.healthScalePercentage);
	}

	public void hit (float dmg) {
		if (health <= 0) {
			return;
		}
		health -= dmg;
		if (health <= 0) {
			_cmn.addExplosion(_transform.position, 2000, ExplosionType.ENEMY_02);
			_cmn.addExplosion(_transform.position, 1, ExplosionType.FRAGMENT);
			gameObject.SetActive(false);
		}
	}

	public Vector2 getScreenPos () {
		return Camera.main.WorldToScreenPoint(_transform.position);
	}

	public float getCollisionDamage () {
		return PlayerData.generalCollisionDmg;
	}

	public bool isActive () {
		return health > 0;
	}

	public void stopCollide () {
	}
}
