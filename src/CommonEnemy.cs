/*
 * Drives the banking and death of a regular enemy ship through its EnemyScript. Each frame Update
 * reads speed and rotation from EnemyScript. While the yaw differs from the last angles, it eases
 * gestureAngle.z toward a roll set by the current gesture; otherwise it lets the roll decay. It
 * then clamps the roll to plus or minus maxTiltAngle. Destroy plays a sound, collects the
 * formation bonus, pays credits by enemy type, spawns explosions and removes the enemy.
 */
using UnityEngine;
using System.Collections;
using System;

public class CommonEnemy : MonoBehaviour, EnemySpecial
{
    private Vector3[] angleAdd;
    private float speed;
    private float speedDelta;
    private Vector3 angles;
    private Vector3 anglesDelta;
    private CommonScript _cmn;
    Transform _transform;

    public AudioClip[] soundClip;

    private float maxXAngle = 45;
    private float maxTiltAngle = 35;
    private float speedCoef = 10;
    private float deltaSpeedCoef = 30;
    private float deltaTiltEngineCoef = 10;
    private float lerp = 0.95f;

    private EnemyScript enemy;
	
	void Awake () {
		_cmn = CommonScript.Instance;
		_transform = transform;
		angleAdd = new Vector3[4];
		enemy = gameObject.GetComponent<EnemyScript>();
	}
	
	void OnEnable () {
		// Clears the tilt so a re-enabled enemy does not start banked.
		enemy.gestureAngle = new Vector3(0, 0, 0);
	}

    void Update () {
       speed = enemy.waveSpeed;
       speedDelta = enemy.lastSpeed - enemy.waveSpeed;
       angles = enemy.originRotation;
       anglesDelta = enemy.lastAngles - angles;
       updateSpinAngles();
       fixOverhang();
    }

    public void specialAction (GestureOption type) {
    }

    public IEnumerator Destroy (GameObject obj) {
    	// The int overload of Random.Range excludes soundClip.Length, so every index it picks is
    	// valid.
    	_cmn.playSoundByDistance(soundClip[UnityEngine.Random.Range(0, soundClip.Length)], Vector3.Distance(_cmn.player.transform.position, _transform.position));
		BonusType bonus = _cmn.formationManager.removeFromFormation(enemy.formationID);
        _cmn.addBonus(enemy.screenPos, bonus);

		Vector2 interval = Vector2.zero;
		// ENEMY_1 and ENEMY_2a have their own credit tables, and every other type uses the missile
		// cruiser table.
		if (enemy.enemyType == EnemyType.ENEMY_1) {
			interval = _cmn.getCoinInterval(PlayerData.scoutCredits);
		} else if (enemy.enemyType == EnemyType.ENEMY_2a) {
			interval = _cmn.getCoinInterval(PlayerData.fighterCredits);
		} else {
			interval = _cmn.getCoinInterval(PlayerData.missileCruiserCredits);
		}

		Pool.Instance.addCredits(enemy.screenPos, 30, _cmn.getRandomCoinCount((int)interval.x, (int)interval.y), CreditType.CREDIT);
        if (enemy.enemyType == EnemyType.ENEMY_3) {
        	CommonScript.Instance.camScript.shakeCam(0.2f, 5);
        	_cmn.addExpLight(3.0f);
        	_cmn.addExplosion(_transform.position, 1.1f, ExplosionType.FRAGMENT);
        	_cmn.addExplosion(_transform.position, 4000, ExplosionType.ENEMY_01);
        } else {
			// Range(0, 5) gives 0 to 4, so one kill in five gets the fragment burst and light
			// instead of the ENEMY_01 explosion.
			if (UnityEngine.Random.Range(0, 5) == 0) {
        		_cmn.addExpLight(3.0f);
        		_cmn.addExplosion(_transform.position, 1, ExplosionType.FRAGMENT);
        	} else {
				_cmn.addExplosion(_transform.position, 3000, ExplosionType.ENEMY_01);
			}
		}
        enemy.removeFromScene();
        yield return new WaitForSeconds(0.1f);
    }

    private void updateSpinAngles () {
        if (anglesDelta.y != 0) {
        	// Guards the gesture index, since actualGesture can move past the end of the gestures
        	// array.
        	if (enemy.actualGesture < enemy.gestures.Length) {
	        	float tmpAngle = Mathf.Abs(enemy.gestures[enemy.actualGesture].value);
		        if (tmpAngle > 90) {
		            tmpAngle = 90;
		        }
		        // The target roll is capped at 90 degrees and the step is a scaledDelta fraction
		        // of the gap. Example: newTurn 1 and value -120 give a target of -90, and
		        // scaledDelta 0.02 covers 2% of the gap.
		        enemy.gestureAngle.z = Mathf.Lerp (enemy.gestureAngle.z, -enemy.newTurn * tmpAngle, _cmn.scaledDelta);
	        }
        } else {
            // Decay example: z 20 with scaledDelta 0.1 becomes 20 - 1.8 = 18.2.
            enemy.gestureAngle.z -= enemy.gestureAngle.z * 0.9f * _cmn.scaledDelta;
        }
    }
    
    private void fixOverhang () {
        if (enemy.gestureAngle.z > maxTiltAngle) {
            // Adding (max - z) sets z exactly to the limit; for example 40 becomes 35.
            enemy.gestureAngle.z += maxTiltAngle - enemy.gestureAngle.z;
        } else if (enemy.gestureAngle.z < -maxTiltAngle) {
            enemy.gestureAngle.z += -maxTiltAngle - enemy.gestureAngle.z;
        }
    }
}
