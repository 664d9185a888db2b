/*
 * A mine an EnemyGun lays (Pool.addEnemyMineFromPool). It lies in the level and scrolls with it until it has
 * passed the bottom of the screen. Its check2Dcollision (POSITION) lets the player's shots hit it and rams the
 * player who flies into it; when its health is gone it blows up and goes back to the pool.
 */
using UnityEngine;

public class Mine : MonoBehaviour, IDamageable<float>
{
	public float maxHealth = 40;

	private float health;
	private Vector2 screenPos;
	private Transform _transform;
	private CommonScript _cmn;

	void Awake () {
		_cmn = CommonScript.Instance;
		_transform = transform;
	}

	void OnEnable () {
		health = _cmn.getScaledValue(maxHealth, PlayerData.healthScaleStart, PlayerData.healthScalePercentage);
		screenPos = Camera.main.WorldToScreenPoint(_transform.position);
	}

	void Update () {
		_transform.position = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z - _cmn.speed * _cmn.scaledDelta * 60f);
		screenPos = Camera.main.WorldToScreenPoint(_transform.position);
		if (screenPos.y < 0) {
			gameObject.SetActive(false);
		}
	}

	public void hit (float dmg) {
		if (health <= 0) {
			return;
		}
		health -= dmg;
		if (health <= 0) {
			_cmn.addExplosion(_transform.position, 2000, ExplosionType.ENEMY_02);
			gameObject.SetActive(false);
		}
	}

	public Vector2 getScreenPos () {
		return screenPos;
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
