/*
 * Runs a two-phase boss fight. Awake caches the ring, the center and their guns, switches off
 * their collision and lock-on, and scales their health. The public ActivateCenter coroutine fades
 * the center in, lowers and spins the boss, and activates the ring parts once the center's health
 * is gone. Update polls the center's health and the ring parts' flags each frame. When the ring
 * and center are both down it starts phase2, which flips the boss and later arms the bottom gun.
 * When that gun and every ring part are down it starts DestroyBoss, and the first collision after
 * that runs EndRound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossScript : MonoBehaviour {
	public GameObject boss_explosion;
	public GameObject boss_energy;
	
	private GameObject center, ring;
	private CommonScript _cmn;
	private Transform _transform;
	private List<BossRingPartScript> ringParts;
	/// <summary>
	/// Spin drivers for the center, ring and energy; StartRotations and StopRotations write their
	/// rotation vectors.
	/// </summary>
	Rotate rotateCenter, rotateRing, rotateEnergy;
	
	private GameObject centerGun, centerBottomGun, centerBottomGunEnrage, centerBottomGunEmitter, centerGunEnrage;
	private DestructablePart centerDestructable;
	private check2Dcollision centerCollision;
	private DestructablePart centerBottomGunPart;
	
	/// <summary>
	/// Target spin magnitudes; StartRotations randomly flips each sign once, and StopRotations
	/// ramps down from the same signed values.
	/// </summary>
	float ringRotation = 30, centerRotation = 7.5f;
	
	/// <summary>
	/// Each flag only ever goes from false to true, so every transition and coroutine it guards
	/// fires at most once.
	/// </summary>
	bool ringDestroyed, ringDestroyedPhase2, activeBottomGun, centerDestroyed, bPhase2, bPhase2Destroyed;
	
	public AudioClip bossEnterAudio;
	public AudioClip explodeAudio;
	
	bool tutorialMode, collide, enrage;
	
	void Awake () {
		// Physics stays off until DestroyBoss, so OnCollisionEnter cannot fire before the boss is
		// blown apart.
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().detectCollisions = false;
		_transform = transform;
		_cmn = CommonScript.Instance;
		ring = _transform.FindChild("ring").gameObject;
		center = _transform.FindChild("center").gameObject;
		
		if (center == null) {
			Debug.Log("center null");
		} else {
			Debug.Log("center ok");
		}
		
		if (center.GetComponent<LockableTarget>() == null) {
			Debug.Log ("NULL");
		} else {
			Debug.Log ("NE NULL");
		}
		
		center.GetComponent<LockableTarget>().enabled = false;
		
		
		centerGun = center.transform.FindChild("center_gun").gameObject;
		centerGun.SetActive(false);
		centerBottomGun = center.transform.FindChild("cannon").gameObject;
		centerBottomGunEnrage = center.transform.FindChild("cannon/center_gun_enrage_2").gameObject;
		centerBottomGunEnrage.SetActive(false);
		centerBottomGun.GetComponent<check2Dcollision>().enabled = false;
		centerBottomGun.GetComponent<LockableTarget>().enabled = false;
		centerBottomGunEmitter = centerBottomGun.transform.FindChild("enemy_gun").gameObject;
		centerBottomGunEmitter.SetActive(false);
		centerBottomGunPart = centerBottomGun.GetComponent<DestructablePart>();
		// The bottom gun gets its own scaled health (HP2), separate from the center's HP1 below.
		centerBottomGunPart.health = _cmn.getScaledValue(PlayerData.bossCenterHP2, PlayerData.healthScaleStart, PlayerData.healthScalePercentage);
		centerGunEnrage = center.transform.FindChild("center_gun_enrage").gameObject;
		centerGunEnrage.SetActive(false);
		centerDestructable = center.GetComponent<DestructablePart>();
		centerDestructable.health = _cmn.getScaledValue(PlayerData.bossCenterHP1, PlayerData.healthScaleStart, PlayerData.healthScalePercentage);
		centerCollision = center.GetComponent<check2Dcollision>();
		centerDestructable.enabled = false;
		centerCollision.enabled = false;
		rotateRing = ring.GetComponent<Rotate>();
		rotateCenter = center.GetComponent<Rotate>();
		// Both spins start at zero; StartRotations ramps them up later.
		rotateRing.rotation = new Vector3(0,0,0);
		rotateCenter.rotation = new Vector3(0,0,0);
		
		ringParts = new List<BossRingPartScript>();
		// Only direct children of the ring named exactly "ring_part" are tracked; all ring checks
		// in Update loop over this list.
		foreach (Transform child in ring.transform) {
			if (child.name.Equals("ring_part")) {
				ringParts.Add(child.GetComponent<BossRingPartScript>());
			}
		}
		
		ringDestroyed = false;
		centerDestroyed = false;
		bPhase2 = false;
		activeBottomGun = false;
		bPhase2Destroyed = false;
		ringDestroyedPhase2 = false;
		
		if (X.i.IsTutorial()) tutorialMode = true;
	}
	
	/// <summary>
	/// The collide latch makes only the first collision end the round and shake the camera.
	/// </summary>
	void OnCollisionEnter (Collision collision) {
		if (!collide) {
			collide = true;
			_cmn.musicDuringDialog = true;
			StartCoroutine(EndRound());
			CommonScript.Instance.camScript.shakeCam(0.2f, 10);
		}
		
	}

	void Update () {
		if (activeBottomGun && !bPhase2Destroyed) {
			// Yaw-only tracking: LookAt snaps toward the player, then the rotation is rebuilt with
			// a lerp from the old yaw at factor scaledDelta*2. Pitch is dropped and roll is fixed
			// at 180. Example: old yaw 0, target 90, scaledDelta 0.05 gives factor 0.1 and a 9
			// degree turn this frame.
			Vector3 previousAngles = centerBottomGun.transform.eulerAngles;
			centerBottomGun.transform.LookAt(_cmn.player.transform);
			centerBottomGun.transform.rotation = Quaternion.Euler(0, Mathf.LerpAngle(previousAngles.y, centerBottomGun.transform.eulerAngles.y, _cmn.scaledDelta * 2 ), 180);
		}
		
		if (!centerDestroyed && centerDestructable.health <= 0) {
			centerDestroyed = true;
			centerGun.SetActive(false);
			centerGunEnrage.SetActive(false);
		}
		
		// The ring counts as destroyed once every part reports flamethrowerDestroyed; with an
		// empty list this is true on the first frame.
		if (!ringDestroyed) {
			bool destroy = true;
			
			for (int i = 0; i < ringParts.Count; i++) {
				if (ringParts[i].flamethrowerDestroyed == false) {
					destroy = false;
					break;
				} 
			}
			
			if (destroy) {
				ringDestroyed = true;
				// If the ring falls first, the still-living center switches to its enrage gun.
				if (!centerDestroyed) {
					centerGun.SetActive(false);
					centerGunEnrage.SetActive(true);
				}
			}
		}
		
		// phase2 sets bPhase2 before its first yield, so this starts the coroutine only once.
		if (ringDestroyed && centerDestroyed && !bPhase2) {
			StartCoroutine(phase2());
		}
		
		if (bPhase2 && !bPhase2Destroyed) {
			bool anyPartAlive = false;
			
			if (centerBottomGunPart.health > 0) {
				anyPartAlive = true;
				// ringDestroyedPhase2 is only recomputed further down, so this check reads the
				// previous frame's value.
				if (ringDestroyedPhase2 && !centerBottomGunEnrage.activeInHierarchy) {
					centerBottomGunEnrage.SetActive(true);
				}
			} else {
				// A dead bottom gun has its emitter and enrage gun forced off on every frame.
				centerBottomGunEmitter.SetActive(false);
				centerBottomGunEnrage.SetActive(false);
			}
			
			ringDestroyedPhase2 = true;
			foreach (BossRingPartScript part in ringParts) {
				if (!part.bPhase2Destroyed){
					anyPartAlive = true;
					ringDestroyedPhase2 = false;
					break;
				}
			}
			
			// Phase 2 ends only when the bottom gun's health is at or below zero and every ring
			// part reports bPhase2Destroyed.
			if (!anyPartAlive) {
				bPhase2Destroyed = true;
				StartCoroutine(DestroyBoss());
			}
		}
	}
	
	public IEnumerator ActivateCenter () {
		// Seeks the AudioSource on the CommonScript object to 120 seconds.
		_cmn.gameObject.GetComponent<AudioSource>().time = 120;
		enrage = false;
		_cmn.playSound(bossEnterAudio, 1);
		float smoothFrom = center.transform.localPosition.y;
		float time = 0;
		// SmoothStep returns exactly 0 once time/2 reaches 1, so the center settles after about 2
		// seconds (about 40 steps of 0.05 s). The second material's alpha rises from 0 to 1 over
		// the same span.
		while (center.transform.localPosition.y != 0) {
			center.transform.localPosition = new Vector3(0,
														 Mathf.SmoothStep(center.transform.localPosition.y,
 																		  0,
 																		  (time / 2)),
														 0);
			 Color color = center.GetComponent<Renderer>().materials[1].color;
			 color.a = time / 2;
			 center.GetComponent<Renderer>().materials[1].color = color;
			yield return new WaitForSeconds(0.05f);
			time += 0.05f;
		}
		// StartMove runs alongside this coroutine rather than being awaited.
		StartCoroutine(StartMove());
		yield return new WaitForSeconds(1.0f);
		
		// In tutorial mode the enrage gun and all ring parts come on right away, and the player is
		// set to quickDeath.
		if (tutorialMode) {
			centerGun.SetActive(false);
			yield return new WaitForSeconds(0.5f);
			centerGunEnrage.SetActive(true);
			foreach (BossRingPartScript part in ringParts) { 
				part.StartCoroutine("ActivatePart"); 
			}
			CommonScript.Instance.playerScript.quickDeath = true;
		}
		
		// Unparents the boss so its later moves no longer follow the old parent; the world
		// position is kept.
		transform.parent = null;
		
		centerGun.SetActive(!tutorialMode);
		centerCollision.enabled = true;
		centerDestructable.enabled = true;
		StartCoroutine(StartRotations());
		
		center.GetComponent<LockableTarget>().enabled = true;
		
		// Polls every 0.2 s. The gun swaps to enrage once, when health drops below half of max_hp;
		// for example 499 of 1000.
		while (centerDestructable.health > 0) {
			if (centerDestructable.health < centerDestructable.max_hp / 2 && enrage == false) {
				enrage = true;
				centerGun.SetActive(false);
				yield return new WaitForSeconds(0.5f);
				centerGunEnrage.SetActive(true);
			}
			yield return new WaitForSeconds(0.2f);
		}
		
		// Outside the tutorial the ring parts are activated only after the center's health reaches
		// zero.
		if (!tutorialMode) {
			foreach (BossRingPartScript part in ringParts) { 
				part.StartCoroutine("ActivatePart"); 
			}
		}
		
	}

	
	IEnumerator StartMove () {
		float time = 0;
		// Each step eases from the current y toward -5400 with t = time/30. At t >= 1 SmoothStep
		// yields exactly -5400 and the loop ends, so the descent lasts at most about 30 s.
		while (_transform.position.y != -5400) {
			_transform.position = new Vector3(_transform.position.x,
											  Mathf.SmoothStep(_transform.position.y,
											  				   -5400,
											  				   (time / 30)),
											  _transform.position.z);	
			yield return new WaitForSeconds(0.03f);
			time += 0.03f;
		}
	}
	
	IEnumerator StartRotations () {
		ringRotation = ringRotation * (Random.Range(0, 2) == 0? 1 : -1);
		centerRotation = centerRotation * (Random.Range(0, 2) == 0? 1 : -1);
		float time = 0;
		// The spin ramps to its target over 3 s and keeps being rewritten until StartMove's
		// descent reaches -5400.
		while (_transform.position.y != -5400) {
			rotateCenter.rotation = new Vector3 (0,
												 0,
												 Mathf.SmoothStep(0,
												 				  centerRotation,
												 				  time / 3));
			rotateRing.rotation = new Vector3 (0,
											   Mathf.SmoothStep(0,
											   					ringRotation,
											   					time / 3),
											   0);
			yield return new WaitForSeconds(0.03f);
			time += 0.03f;
		}
	}
	
	IEnumerator StopRotations () {
		StartCoroutine(TurnOffMaterials());
		float time = 0;
		// Both spins ease back to zero over 3 s; the loop ends when SmoothStep returns exactly 0
		// at t >= 1.
		while (rotateRing.rotation.y != 0) {
			rotateCenter.rotation = new Vector3(0,
												0,
												Mathf.SmoothStep(centerRotation,
																 0,
																 time / 3));
			rotateRing.rotation = new Vector3(0,
											  Mathf.SmoothStep(ringRotation,
											  				   0,
											  				   time / 3),
											  0);
			yield return new WaitForSeconds(0.03f);
			time += 0.03f;
		}
	}
	
	IEnumerator TurnOffMaterials () {
		float time = 0;
		Color color = center.GetComponent<Renderer>().materials[1].color;
		// Alpha falls by 0.025 every 0.05 s, so a fully opaque material takes 40 steps, about 2 s.
		while (color.a > 0) {
			color = center.GetComponent<Renderer>().materials[1].color;
			color.a = color.a - 0.025f;
			center.GetComponent<Renderer>().materials[1].color = color;
			yield return new WaitForSeconds(0.05f);
			time += 0.05f;
		}
	}
	
	public IEnumerator phase2 () {
		// Set before any yield so Update does not start a second copy on the next frame.
		bPhase2 = true;
		while (_cmn.camScript.gameMenuOpened) {
			yield return new WaitForSeconds(0.1f);
		}
		centerGun.SetActive(false);
		yield return new WaitForSeconds(2.0f);
		float time = 0;
		float targetAngle = _transform.eulerAngles.z + 180;
		float startingAngle = _transform.eulerAngles.z;
		
		// Rolls the boss 180 degrees about z in about 353 steps. Each wait is scaled by
		// gameTimeScale while time always advances 0.017, so the step count stays fixed and only
		// the real duration changes.
		while (time < 6) {
			_transform.eulerAngles = new Vector3(_transform.eulerAngles.x,
												 _transform.eulerAngles.y,
												 Mathf.SmoothStep(startingAngle,
												 				  targetAngle,
												 				  time / 6));
			yield return new WaitForSeconds(0.017f * _cmn.gameTimeScale);
			time += 0.017f;
		}
		
		_cmn.musicDuringDialog = true;
		while (_cmn.camScript.gameMenuOpened) {
			yield return new WaitForSeconds(0.1f);
		}
		
		// The phase-two dialog appears only when X.i.Level is below 20.
		if (X.i.Level < 20) {
			_cmn.showDialog(2);
		}
		
		yield return new WaitForSeconds(0.1f);
		
		while (_cmn.dialog) {
			yield return new WaitForSeconds(0.1f);
		}
		
		foreach (BossRingPartScript part in ringParts) {
			part.StartCoroutine("ActivateCannon");
		}
		
		// The bottom gun starts tracking and firing, and becomes hittable and lockable, 10 s after
		// the ring cannons activate.
		yield return new WaitForSeconds(10);
		
		activeBottomGun = true;
		centerBottomGunEmitter.SetActive(true);
		centerBottomGun.GetComponent<check2Dcollision>().enabled = true;
		centerBottomGun.GetComponent<LockableTarget>().enabled = true;
	}
	
	public IEnumerator DestroyBoss () {
		// The extra dialog appears only on X.i.Level 19, and the code waits for it to close before
		// exploding.
		if (X.i.Level == 19) {
			while (_cmn.camScript.gameMenuOpened) {
				yield return new WaitForSeconds(0.1f);
			}
			_cmn.musicDuringDialog = true;
			_cmn.showDialog(3);
		}
		yield return new WaitForSeconds(0.2f);
		
		while (_cmn.dialog) {
			yield return new WaitForSeconds(0.1f);
		}
		
		_cmn.playSound(explodeAudio, 1);
		
		boss_explosion.SetActive(true);
		CommonScript.Instance.setSpeed(0);
		StartCoroutine(StopRotations());
		_cmn.playerScript.activeGuns = false;
		// Turning on physics with a strong relative torque sends the boss tumbling, and its first
		// collision then triggers OnCollisionEnter.
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().detectCollisions = true;
		GetComponent<Rigidbody>().WakeUp();
		GetComponent<Rigidbody>().AddRelativeTorque(10000, 10000, 0);
		for (int i = 0; i < 5; i++) {
			CommonScript.Instance.camScript.shakeCam(0.2f, 10);
			_cmn.addExpLight(2.0f);
			yield return new WaitForSeconds(0.3f);
		}
		boss_energy.SetActive(false);
		
		for (int i = 0; i < 3; i++) {
			// The same random offset is used on all three axes, so each fragment lies on a
			// diagonal through the boss; for example rand 200 gives (+200, +200, +200).
			float rand = Random.Range(-500f, 500f);
			CommonScript.Instance.addExplosion(_transform.position, 30000, ExplosionType.DEBRIS);
			_cmn.addExplosion(new Vector3(_transform.position.x + rand,
										  _transform.position.y + rand,
										  _transform.position.z + rand), 2.5f, ExplosionType.FRAGMENT);
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(2);
	}
	
	/// <summary>
	/// Waits 0.1 s, then for any dialog to close, then 3 more seconds before ending the round.
	/// </summary>
	public IEnumerator EndRound () {
		yield return new WaitForSeconds(0.1f);
		while (_cmn.dialog) {
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(3);
		_cmn.EndRound();
	}
}
