/*
 * The pools of the flying part, on the Common object beside CommonScript. The 2D shots (screen positions)
 * come from CommonScript's prefabs: the player's from playerShots, one pool for each gun (plasma, minigun,
 * laser), the enemies' from shots (pool 2 takes the ENEMY_02 shots, pool 3 the homing missiles). Enemies and
 * corpses have a prefab for each EnemyType, coins one for each CreditType, mines one. The pooled objects lie
 * under the pool's object; one is free while it is inactive, and the add... calls place and switch on a free
 * one, or give null when none is free.
 * While the gun that cameraScript.shot switches on is active, the pool fires the player's shots up from it:
 * one from each gun that deals damage every shotDelay seconds of player time. Homing missiles turn toward the
 * player while they are above it.
 */
using UnityEngine;

public class Pool : MonoBehaviour
{
	public GameObject[] enemies;
	public GameObject[] corpses;
	public GameObject[] credits;
	public GameObject mine;

	[HideInInspector]
	public GameObject[] playerShots1;
	[HideInInspector]
	public GameObject[] playerShots2;
	[HideInInspector]
	public GameObject[] playerShots3;
	[HideInInspector]
	public _2Dshot[] playerShots1s;
	[HideInInspector]
	public _2Dshot[] playerShots2s;
	[HideInInspector]
	public _2Dshot[] playerShots3s;

	[HideInInspector]
	public GameObject[] _2DEnemyShots_1;
	[HideInInspector]
	public GameObject[] _2DEnemyShots_2;
	[HideInInspector]
	public GameObject[] _2DEnemyShots_3;
	[HideInInspector]
	public GameObject[] _2DEnemyShots_4;
	[HideInInspector]
	public _2Dshot[] _2DEnemyShots_1_s;
	[HideInInspector]
	public _2Dshot[] _2DEnemyShots_2_s;
	[HideInInspector]
	public _2Dshot[] _2DEnemyShots_3_s;
	[HideInInspector]
	public _2Dshot[] _2DEnemyShots_4_s;

	private GameObject[][] enemyPool;
	private GameObject[][] corpsePool;
	private GameObject[][] creditPool;
	private GameObject[] minePool;

	private int shotCount = 30;
	private int enemyCount = 10;
	private int corpseCount = 5;
	private int creditCount = 60;
	private int mineCount = 10;

	private float shotDelay = 0.1f;
	private float shotTime;
	// degrees per second a homing missile turns
	private float missileTurn = 120;

	private CommonScript _cmn;
	private static Pool instance;

	public static Pool Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("Common").GetComponent<Pool>();
			}
			return instance;
		}
	}

	void Awake () {
		instance = this;
		_cmn = CommonScript.Instance;
	}

	// After every Awake, so the pooled objects wake with CommonScript ready.
	void Start () {
		playerShots1 = fill(_cmn.playerShots, 0, shotCount);
		playerShots2 = fill(_cmn.playerShots, 1, shotCount);
		playerShots3 = fill(_cmn.playerShots, 2, shotCount);
		playerShots1s = shotScripts(playerShots1);
		playerShots2s = shotScripts(playerShots2);
		playerShots3s = shotScripts(playerShots3);

		_2DEnemyShots_1 = fill(_cmn.shots, 0, shotCount);
		_2DEnemyShots_2 = fill(_cmn.shots, 1, shotCount);
		_2DEnemyShots_3 = fill(_cmn.shots, 2, shotCount);
		_2DEnemyShots_4 = fill(_cmn.shots, 3, shotCount);
		_2DEnemyShots_1_s = shotScripts(_2DEnemyShots_1);
		_2DEnemyShots_2_s = shotScripts(_2DEnemyShots_2);
		_2DEnemyShots_3_s = shotScripts(_2DEnemyShots_3);
		_2DEnemyShots_4_s = shotScripts(_2DEnemyShots_4);

		enemyPool = fill(enemies, typeof(EnemyType), enemyCount);
		corpsePool = fill(corpses, typeof(EnemyType), corpseCount);
		creditPool = fill(credits, typeof(CreditType), creditCount);
		minePool = fill(new GameObject[] { mine }, 0, mineCount);

		_cmn.playerScript.UpdatePlayerGunDMG();
	}

	void Update () {
		if (_cmn.camScript.player_gun.activeInHierarchy) {
			shotTime -= _cmn.playerScaledDelta;
			if (shotTime <= 0) {
				shotTime = shotDelay;
				Vector2 gunPos = Camera.main.WorldToScreenPoint(_cmn.camScript.player_gun.transform.position);
				if (_cmn.playerScript.gun1dmg > 0) spawn2D(playerShots1, gunPos, 0);
				if (_cmn.playerScript.gun2dmg > 0) spawn2D(playerShots2, gunPos, 0);
				if (_cmn.playerScript.gun3dmg > 0) spawn2D(playerShots3, gunPos, 0);
			}
		}

		Vector2 target = _cmn.camScript.playerPos;
		for (int i = 0; i < _2DEnemyShots_3.Length; i++) {
			Transform missile = _2DEnemyShots_3[i].transform;
			if (_2DEnemyShots_3_s[i].active && missile.position.y > target.y) {
				float angle = Mathf.Atan2(missile.position.x - target.x, target.y - missile.position.y) * Mathf.Rad2Deg;
				float turn = Mathf.Repeat(angle - missile.eulerAngles.z + 180, 360) - 180;
				float max = missileTurn * _cmn.scaledDelta;
				missile.rotation = Quaternion.Euler(0, 0, missile.eulerAngles.z + Mathf.Clamp(turn, -max, max));
			}
		}
	}

	public GameObject add2DshotFromPool (Vector2 pos, float angle, ShotType type) {
		GameObject[] shots = _2DEnemyShots_2;
		int prefab = 1;
		if (type == ShotType.ENEMY_HOMING_MISSILE) {
			shots = _2DEnemyShots_3;
			prefab = 2;
		}
		GameObject shot = spawn2D(shots, pos, angle);
		if (shot != null) {
			shot.GetComponent<_2Dshot>().setDamage(_cmn.shots[prefab].GetComponent<_2Dshot>().damage);
		}
		return shot;
	}

	public GameObject addEnemyMissileFromPool (Vector3 pos, Transform gun, ShotType type) {
		return add2DshotFromPool(Camera.main.WorldToScreenPoint(pos), -gun.eulerAngles.y, type);
	}

	public GameObject addEnemyMineFromPool (Vector3 pos) {
		return take(minePool, pos, Quaternion.identity);
	}

	public GameObject addEnemyFromPool (EnemyType type, Transform _transform, int id) {
		GameObject enemy = take(enemyPool[(int)type], _transform.position, _transform.rotation);
		if (enemy != null) {
			enemy.GetComponent<EnemyScript>().setId(id);
		}
		return enemy;
	}

	public GameObject addCorpseFromPool (EnemyType type, Transform _transform, float waveSpeed) {
		GameObject corpse = take(corpsePool[(int)type], _transform.position, _transform.rotation);
		if (corpse != null) {
			CorpseMotionScript motion = corpse.GetComponent<CorpseMotionScript>();
			EnemyConfig config = _transform.GetComponent<EnemyConfig>();
			motion.waveSpeed = waveSpeed;
			motion.initValues(config ? Mathf.Max(config.mass, 1) : 1);
		}
		return corpse;
	}

	public void addCredits (Vector2 pos, float spread, int count, CreditType type) {
		for (int i = 0; i < count; i++) {
			addCredit(pos, type, new Vector2(Random.Range(-spread, spread), Random.Range(-spread, spread)));
		}
	}

	public GameObject addCredit (Vector2 pos, CreditType type, Vector2 speed) {
		GameObject[] pool = creditPool[(int)type];
		GameObject credit = take(pool, new Vector3(pos.x, pos.y, depth(pool)), Quaternion.identity);
		if (credit != null) {
			credit.GetComponent<Credit>().setSpeed(speed.x, speed.y);
		}
		return credit;
	}

	GameObject spawn2D (GameObject[] shots, Vector2 pos, float angle) {
		GameObject shot = take(shots, new Vector3(pos.x, pos.y, depth(shots)), Quaternion.Euler(0, 0, angle));
		if (shot != null) {
			shot.GetComponent<_2Dshot>().active = true;
		}
		return shot;
	}

	// The 2D objects keep the depth of their prefab.
	float depth (GameObject[] pool) {
		return pool.Length > 0 ? pool[0].transform.position.z : 0;
	}

	GameObject take (GameObject[] pool, Vector3 pos, Quaternion rotation) {
		for (int i = 0; i < pool.Length; i++) {
			if (!pool[i].activeSelf) {
				pool[i].transform.position = pos;
				pool[i].transform.rotation = rotation;
				pool[i].SetActive(true);
				return pool[i];
			}
		}
		return null;
	}

	GameObject[][] fill (GameObject[] prefabs, System.Type kinds, int count) {
		GameObject[][] pools = new GameObject[System.Enum.GetValues(kinds).Length][];
		for (int i = 0; i < pools.Length; i++) {
			pools[i] = fill(prefabs, i, count);
		}
		return pools;
	}

	GameObject[] fill (GameObject[] prefabs, int index, int count) {
		if (prefabs == null || index >= prefabs.Length || !prefabs[index]) {
			return new GameObject[0];
		}
		GameObject[] pool = new GameObject[count];
		for (int i = 0; i < count; i++) {
			pool[i] = (GameObject)Instantiate(prefabs[index]);
			pool[i].SetActive(false);
			pool[i].transform.parent = transform;
		}
		return pool;
	}

	_2Dshot[] shotScripts (GameObject[] shots) {
		_2Dshot[] scripts = new _2Dshot[shots.Length];
		for (int i = 0; i < shots.Length; i++) {
			scripts[i] = shots[i].GetComponent<_2Dshot>();
		}
		return scripts;
	}
}
