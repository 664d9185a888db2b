/*
 * The pooled enemy of a wave. It flies its heading (originRotation) at waveSpeed and, with its cityScript on,
 * scrolls with the level as well. Once on screen it runs its gestures one after another: a SPIN turns the
 * heading by the gesture's value in degrees and hands the gesture's options to its EnemySpecial. The first
 * member of a wave to start a gesture leaves its place as the turn point in the WaveManager; the others start
 * it when they reach that point, so the wave keeps its path. It takes hits as IDamageable; when destroyed it
 * counts as killed and its EnemySpecial runs the destruction, which ends in removeFromScene. With the SCREEN
 * life time it also leaves once it has flown off the screen, and then its wave gives no bonus.
 */
using UnityEngine;
using System.Collections;

public class EnemyScript : MonoBehaviour, IDamageable<float>
{
	[HideInInspector]
	public float waveSpeed;
	[HideInInspector]
	public float lastSpeed;
	[HideInInspector]
	public int formationID = -1;
	[HideInInspector]
	public int actualGesture;
	[HideInInspector]
	public Vector3 gestureAngle;
	[HideInInspector]
	public GestureStruct[] gestures = new GestureStruct[0];
	[HideInInspector]
	public int interlaceVal;
	[HideInInspector]
	public float newTurn;
	[HideInInspector]
	public Vector3 lastAngles;
	[HideInInspector]
	public Vector3 originRotation;
	[HideInInspector]
	public Vector2 screenPos;
	[HideInInspector]
	public EnemyType enemyType;

	private int id;
	// degrees per second of a SPIN
	private float turnSpeed = 90;
	private float health;
	private WaveManager manager;
	private LifeTime lifeTime;
	private EnemySpecial special;
	private CommonScript _cmn;
	private Transform _transform;
	private float turnLeft;
	private bool onScreen;
	private bool destroyed;
	// where the enemy would be without the level's scrolling: the turn points are kept in this frame
	private Vector3 flightPos;

	void Awake () {
		_cmn = CommonScript.Instance;
		_transform = transform;
		special = GetComponent<EnemySpecial>();
	}

	void OnEnable () {
		destroyed = false;
		onScreen = false;
		actualGesture = 0;
		turnLeft = 0;
		gestures = new GestureStruct[0];
	}

	void Update () {
		lastAngles = originRotation;
		if (turnLeft != 0) {
			turn();
		} else if (actualGesture < gestures.Length && atTurnPoint()) {
			nextGesture();
		}

		_transform.eulerAngles = originRotation + gestureAngle;
		Vector3 step = heading() * (_cmn.speed * waveSpeed * _cmn.scaledDelta * 60);
		_transform.position += step;
		flightPos += step;
		screenPos = Camera.main.WorldToScreenPoint(_transform.position);
		lastSpeed = waveSpeed;

		if (_cmn.isPoinInScreen(screenPos)) {
			onScreen = true;
		} else if (onScreen && lifeTime == LifeTime.SCREEN && !destroyed) {
			removeFromScene();
		}
	}

	Vector3 heading () {
		return Quaternion.Euler(0, originRotation.y, 0) * -Vector3.forward;
	}

	// A gesture nobody has started yet starts on screen; else at the turn point the first one left.
	bool atTurnPoint () {
		Vector3 node = manager.getGestureNode(actualGesture);
		if (node.x == -9999) {
			return onScreen;
		}
		return Vector3.Dot(node - flightPos, heading()) <= 0;
	}

	void turn () {
		float step = turnSpeed * _cmn.scaledDelta * newTurn;
		if (Mathf.Abs(step) >= Mathf.Abs(turnLeft)) {
			step = turnLeft;
		}
		originRotation.y += step;
		turnLeft -= step;
		if (turnLeft == 0) {
			actualGesture++;
		}
	}

	// Starts the coming gesture now; a turn still running ends where it is.
	public void nextGesture () {
		if (turnLeft != 0) {
			turnLeft = 0;
			actualGesture++;
		}
		if (actualGesture >= gestures.Length) {
			return;
		}
		if (manager.getGestureNode(actualGesture).x == -9999) {
			manager.setGestureNode(actualGesture, flightPos);
		}
		GestureStruct gesture = gestures[actualGesture];
		for (int i = 0; i < gesture.option.Length; i++) {
			special.specialAction(gesture.option[i]);
		}
		turnLeft = gesture.value;
		if (turnLeft == 0) {
			actualGesture++;
		} else {
			newTurn = Mathf.Sign(turnLeft);
		}
	}

	public void hit (float dmg) {
		if (destroyed) {
			return;
		}
		health -= dmg;
		if (health <= 0) {
			destroyed = true;
			_cmn.enemiesKilled++;
			StartCoroutine(special.Destroy(gameObject));
		}
	}

	// Back to the pool; an enemy that leaves alive costs its wave the bonus.
	public void removeFromScene () {
		if (!destroyed) {
			manager.setPlayerDestroy(false);
		}
		manager.RemoveEnemy(id);
		gameObject.SetActive(false);
	}

	public void enableCityScript (bool _enable) {
		cityScript city = GetComponent<cityScript>();
		if (!city) {
			city = gameObject.AddComponent<cityScript>();
		}
		city.enabled = _enable;
	}

	public void addManager (WaveManager _manager) {
		manager = _manager;
		flightPos = _transform.position;
		screenPos = Camera.main.WorldToScreenPoint(flightPos);
	}

	public void setId (int _id) {
		id = _id;
	}

	public void setHealth (int _health) {
		health = _health;
	}

	public void setWaveSpeed (float _speed) {
		waveSpeed = _speed;
		lastSpeed = _speed;
	}

	public void setGestures (GestureStruct[] _gestures) {
		gestures = _gestures;
	}

	public void setLifeTime (LifeTime _lifeTime) {
		lifeTime = _lifeTime;
	}

	public void setEnemyType (EnemyType _type) {
		enemyType = _type;
	}

	public void setOriginRotation (Vector3 _rotation) {
		originRotation = _rotation;
		lastAngles = _rotation;
	}

	public Vector2 getScreenPos () {
		return screenPos;
	}

	public float getCollisionDamage () {
		return PlayerData.generalCollisionDmg;
	}

	public bool isActive () {
		return !destroyed;
	}

	public void stopCollide () {
	}
}
