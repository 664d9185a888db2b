/*
 * Runs one boss ring segment through two phases. First the parts fade in, and a flamethrower with
 * two guns switches on whenever the segment's yaw is within 70 degrees of zero and the player is
 * alive; a watcher shuts it down for good once its health is gone. ActivateCannon then starts
 * phase two: it slides the main cannon out, enables hit detection on it and the two side cannons,
 * and fires them while checkPhase2Angle reports the same yaw window. checkPhase2HP latches
 * bPhase2Destroyed once all three parts reach zero health.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class BossRingPartScript : MonoBehaviour 
{
	[HideInInspector]
	public List<ParticleSystem> flameEmitter; 
	[HideInInspector]
	public List<GameObject> gun;
	[HideInInspector]
	public Transform flamethrower;
	[HideInInspector]
	public Transform flamethrowerGun;
	[HideInInspector]
	public DestructablePart flamethrowerHP;
	[HideInInspector]
	public bool flamethrowerDestroyed;
	
	private Transform _transform;
	private GameObject body;
	private GameObject cannon;
	private GameObject bottom_1;
	private GameObject bottom_2;
	
	private DestructablePart bottomPart1;
	private DestructablePart bottomPart2;
	private DestructablePart cannonPart;

	private EnemyGun bottom_1_gun;
	private EnemyGun bottom_2_gun;
	private EnemyGun cannonGun;


	private check2Dcollision bottomCollision2;
	private check2Dcollision bottomCollision1;
	private LockableTarget bottomLockable2;
	private LockableTarget bottomLockable1;

	private DestructablePart flamethrowerDestructablePart;
	private check2Dcollision flamethrowerCollision;

	/// <summary>
	/// Set by ActivateCannon; until then the phase-two health check does nothing.
	/// </summary>
	private bool bPhase2active = false;
	private CommonScript _cmn;

	/// <summary>
	/// Latched true once both side cannons and the main cannon are at zero health.
	/// </summary>
	public bool bPhase2Destroyed;

	/// <summary>
	/// Written every 0.1 s by checkPhase2Angle; the phase-two guns fire only while it is true.
	/// </summary>
	private bool phase2Angle;

	/// <summary>
	/// Starts true so the EnableFlamethrower(false) call in Awake passes its guard and really
	/// switches everything off.
	/// </summary>
	private bool flameEnabled = true;
	
	void Awake()
	{
		_transform = transform;
		_cmn = CommonScript.Instance;
		
		flamethrower = _transform.FindChild("flamethrower");
		flamethrowerGun = _transform.FindChild("flamethrower_gun");

		flamethrowerHP = flamethrower.GetComponent<DestructablePart>();
		// Health is scaled by getScaledValue with PlayerData's health settings; the side and burst
		// cannons below follow the same rule.
		flamethrowerHP.health = _cmn.getScaledValue(PlayerData.bossFlamethroverHP,
		                                    		PlayerData.healthScaleStart,
		                                    		PlayerData.healthScalePercentage);
		
		flameEmitter = new List<ParticleSystem>();
		gun = new List<GameObject>();
		
		body = _transform.FindChild("body").gameObject;
		
		cannon = _transform.FindChild("cannon").gameObject;
		cannonGun = cannon.transform.FindChild("enemy_gun").gameObject.GetComponent<EnemyGun>();
		
		bottom_1 = _transform.FindChild("bottom_1").gameObject;
		bottom_2 = _transform.FindChild("bottom_2").gameObject;
		
		bottomCollision1 = bottom_1.transform.GetComponent<check2Dcollision>();
		bottomCollision2 = bottom_2.transform.GetComponent<check2Dcollision>();
		
		bottomLockable1 = bottom_1.transform.GetComponent<LockableTarget>();
		bottomLockable2 = bottom_2.transform.GetComponent<LockableTarget>();

		// Side cannons start without hit detection or lock-on until EnableCannon(true).
		bottomCollision1.enabled = false;
		bottomCollision2.enabled = false;
		bottomLockable1.enabled = false;
		bottomLockable2.enabled = false;
			
		// EnableCannon(false) later in Awake turns this off again, so the cannon also starts
		// without lock-on.
		cannon.GetComponent<LockableTarget>().enabled = true;
		
		bottom_1_gun = bottom_1.transform.FindChild("enemy_gun").gameObject.GetComponent<EnemyGun>();
		bottom_2_gun = bottom_2.transform.FindChild("enemy_gun").gameObject.GetComponent<EnemyGun>();
		
		bottomPart1 = bottom_1.transform.GetComponent<DestructablePart>();
		bottomPart1.health = _cmn.getScaledValue(PlayerData.bossSideCannonHP,
		                                      	PlayerData.healthScaleStart,
		                                      	PlayerData.healthScalePercentage);

		bottomPart2 = bottom_2.transform.GetComponent<DestructablePart>();
		bottomPart2.health = _cmn.getScaledValue(PlayerData.bossSideCannonHP,
		                                      	PlayerData.healthScaleStart,
		                                      	PlayerData.healthScalePercentage);
		
		cannonPart = cannon.transform.GetComponent<DestructablePart>();
		cannonPart.health = _cmn.getScaledValue(PlayerData.bossBurstCannonHP,
		                                     	PlayerData.healthScaleStart,
		                                     	PlayerData.healthScalePercentage);
		                                     
		
		// Sorts the children of flamethrower_gun by name. Later code indexes [0] and [1] of both
		// lists, so two of each are required.
		foreach (Transform child in flamethrowerGun)
		{
			if (child.name.Equals("enemy_gun"))
			{
				gun.Add(child.gameObject);
			}
			else if (child.name.Equals("flame_thrower"))
			{
				flameEmitter.Add(child.gameObject.GetComponent<ParticleSystem>());
			}
		}
		
		// Both flamethrower guns fire 10-shot bursts 0.1 s apart after a 0.7 s start delay.
		gun[0].GetComponent<EnemyGun>().startDelay = 0.7f;
		gun[0].GetComponent<EnemyGun>().burstCount = 10;
		gun[0].GetComponent<EnemyGun>().burstDelay = 0.1f;
		
		gun[1].GetComponent<EnemyGun>().startDelay = 0.7f;
		gun[1].GetComponent<EnemyGun>().burstCount = 10;
		gun[1].GetComponent<EnemyGun>().burstDelay = 0.1f;
		
		
		flamethrowerDestructablePart = flamethrower.gameObject.GetComponent<DestructablePart>();
		flamethrowerCollision = flamethrower.gameObject.GetComponent<check2Dcollision>();
		 


		EnableFlamethrower(false);
		EnableCannon(false);


		bPhase2active = false;

	}
	
	/// <summary>
	/// Each enable resets the destroyed flag and starts a new watcher on the flamethrower's health.
	/// </summary>
	void OnEnable()
	{
		flamethrowerDestroyed = false;
		StartCoroutine(CheckFlamethrowerHP());
	}
	
	void Update()
	{
		checkPhase2HP();
	}

	void checkPhase2HP()
	{
		if (bPhase2active && !bPhase2Destroyed)
		{
			if (bottomPart1.health <= 0f && bottomPart2.health <= 0f && cannonPart.health <= 0f)
			{
				bPhase2Destroyed = true;
			}
		}
	}
	
	/// <summary>
	/// Polls every 0.2 s. Once health is zero or below, it stops the angle loop, sets both emission
	/// rates to 0, hides both guns and raises flamethrowerDestroyed.
	/// </summary>
	IEnumerator CheckFlamethrowerHP()
	{
		while (flamethrowerHP.health > 0)
		{
			yield return new WaitForSeconds(0.2f);
		}

		StopCoroutine("checkFlamethrowerAngle");
		
		flameEmitter[0].emissionRate = 0;
		flameEmitter[1].emissionRate = 0;
		
		gun[0].SetActive(false);
		gun[1].SetActive(false);
		
		
		flamethrowerDestroyed = true;
	}

	/// <summary>
	/// The flameEnabled guard turns repeated calls into no-ops, so the 0.5 s angle loop does not
	/// restart the particles. Enabling also rewinds both emitters to time 0.
	/// </summary>
	void EnableFlamethrower(bool enable)
	{
		if (enable && !flameEnabled)
		{
			flameEmitter[0].enableEmission = true;
			flameEmitter[1].enableEmission = true;
			flameEmitter[0].time = 0;
			flameEmitter[1].time = 0;
			
			gun[0].SetActive(true);
			gun[1].SetActive(true);

			flamethrowerDestructablePart.enabled = true;
			flamethrowerCollision.enabled = true;
			flameEnabled = true;
		}
		else if(!enable && flameEnabled)
		{
			flameEmitter[0].enableEmission = false;
			flameEmitter[1].enableEmission = false;
			
			gun[0].SetActive(false);
			gun[1].SetActive(false);

			flamethrowerDestructablePart.enabled = false;
			flamethrowerCollision.enabled = false;
			flameEnabled = false;
		}
	}

	/// <summary>
	/// Switches hit detection and lock-on for both side cannons and the main cannon together.
	/// </summary>
	void EnableCannon(bool enable)
	{
		if (enable)
		{
			bottomCollision1.enabled = true;
			bottomCollision2.enabled = true;
			bottomLockable1.enabled = true;
			bottomLockable2.enabled = true;

			cannon.GetComponent<DestructablePart>().enabled = true;
			cannon.GetComponent<check2Dcollision>().enabled = true;
			cannon.GetComponent<LockableTarget>().enabled = true;
		}
		else
		{
			bottomCollision1.enabled = false;
			bottomCollision2.enabled = false;
			bottomLockable1.enabled = false;
			bottomLockable2.enabled = false;

			cannon.GetComponent<DestructablePart>().enabled = false;
			cannon.GetComponent<check2Dcollision>().enabled = false;
			cannon.GetComponent<LockableTarget>().enabled = false;
		}
	}

	/// <summary>
	/// Waits while the game menu is open, then raises the alpha of each part's second material from
	/// 0 in 0.05 steps every 0.05 s, about one second in all. The colour is read from the body each
	/// step, so every part takes the body's RGB. After a 4 s hold it starts the flamethrower angle
	/// loop.
	/// </summary>
	public IEnumerator ActivatePart()
	{

		while (_cmn.camScript.gameMenuOpened)
		{
			yield return new WaitForSeconds (0.1f);
		}

		float time = 0;
		
		while(time < 1)
		{
			Color color =  body.GetComponent<Renderer>().materials[1].color;
			color.a = time;
			
			body.GetComponent<Renderer>().materials[1].color = color;
			cannon.GetComponent<Renderer>().materials[1].color = color;
			flamethrower.GetComponent<Renderer>().materials[1].color = color;
			bottom_1.GetComponent<Renderer>().materials[1].color = color;
			bottom_2.GetComponent<Renderer>().materials[1].color = color;
			
			
			yield return new WaitForSeconds(0.05f);
			time += 0.05f;
		}

		yield return new WaitForSeconds (4f);
		StartCoroutine("checkFlamethrowerAngle");
	}

	/// <summary>
	/// Starts 0.25 s behind BottomGun2Fire. Each cycle tries 5 shots 0.5 s apart and then rests 0.5
	/// s, 3 s per cycle. A try fires only while the part is alive and phase2Angle is true.
	/// </summary>
	IEnumerator BottomGun1Fire()
	{
		yield return new WaitForSeconds (0.25f);

		while (bottomPart1.health > 0f)
		{


			// The menu pause is checked only at the start of each cycle.
			while (_cmn.camScript.gameMenuOpened)
			{
				yield return new WaitForSeconds (0.1f);
			}

			int i = 0;
			while (i < 5)
			{
				if (bottomPart1.health > 0f && phase2Angle)
				{
					bottom_1_gun.emmit();
				}
			
				yield return new WaitForSeconds (0.5f);
				i++;
			}
		
		yield return new WaitForSeconds (0.5f);
		}
	}

	IEnumerator BottomGun2Fire()
	{
		while (bottomPart2.health > 0f)
		{
			
			
			while (_cmn.camScript.gameMenuOpened)
			{
				yield return new WaitForSeconds (0.1f);
			}
			
			int i = 0;
			while (i < 5)
			{
				if (bottomPart2.health > 0f && phase2Angle)
				{
					bottom_2_gun.emmit();
				}


				yield return new WaitForSeconds (0.5f);
				i++;
			}
			
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// Phase-two driver, started from outside. It moves the cannon by -800 in local z over 3 s
	/// before enabling hit detection. Then it loops until the cannon's health is gone: each shot
	/// kicks it +300 in z over 0.1 s and eases it back over 0.5 s, so its rest position does not
	/// drift. When not in the yaw window it polls every 0.1 s. At the end it moves the cannon +500
	/// over 1 s and fades it out.
	/// </summary>
	public IEnumerator ActivateCannon()
	{
		bPhase2active = true;
		StartCoroutine(checkPhase2Angle());
		yield return StartCoroutine(moveCannon(-800, 3f));
		EnableCannon(true);

		StartCoroutine(BottomGun1Fire());
		StartCoroutine(BottomGun2Fire());
		
		while (cannonPart.health > 0f)
		{

			while (_cmn.camScript.gameMenuOpened)
			{
				yield return new WaitForSeconds (0.1f);
			}

			if (phase2Angle)
			{
				cannonGun.emmit();
				
				// MOVE CANNON FAST
				float time = 0;
				float startingPos = cannon.transform.localPosition.z;
				float targetPos = cannon.transform.localPosition.z + 300f;
				
				// Steps of 0.03 s give times 0, 0.03, 0.06 and 0.09, so the last eased value is
				// 90% of the way. The assignment after the loop snaps the cannon to the exact
				// target.
				while (time < 0.1f)
				{
					cannon.transform.localPosition = new Vector3(cannon.transform.localPosition.x, cannon.transform.localPosition.y, Mathf.SmoothStep(startingPos, targetPos, time / 0.1f));
					yield return new WaitForSeconds(0.03f);
					time += 0.03f;
				}

				cannon.transform.localPosition = new Vector3(cannon.transform.localPosition.x, cannon.transform.localPosition.y, targetPos);
				
				//MOVE CANNON BACK SLOW
				time = 0;
				startingPos = cannon.transform.localPosition.z;
				targetPos = cannon.transform.localPosition.z - 300f;
				
				while (time < 0.5f)
				{
					cannon.transform.localPosition = new Vector3(cannon.transform.localPosition.x, cannon.transform.localPosition.y, Mathf.SmoothStep(startingPos, targetPos, time / 0.5f));
					yield return new WaitForSeconds(0.03f);
					time += 0.03f;
				}

				cannon.transform.localPosition = new Vector3(cannon.transform.localPosition.x, cannon.transform.localPosition.y, targetPos);
			
			}
			else yield return new WaitForSeconds (0.1f);
		}

		StartCoroutine(moveCannon(500, 1f));
		StartCoroutine(DestroyCannon());
	}
	
	IEnumerator fireCannon()
	{
		float time = 0;
		float startingPos = cannon.transform.localPosition.z;
		float targetPos = cannon.transform.localPosition.z + 300f;
		
		yield return new WaitForSeconds(0.03f);		
	}



	/// <summary>
	/// Eases local z by distance over dTime with SmoothStep in 0.03 s steps, keeping x and y as
	/// they are at each step.
	/// </summary>
	IEnumerator moveCannon(float distance, float dTime)
	{		
		float time = 0;
		float startingPos = cannon.transform.localPosition.z;
		float targetPos = cannon.transform.localPosition.z + distance;
		
		while (time < dTime)
		{
			cannon.transform.localPosition = new Vector3(cannon.transform.localPosition.x, cannon.transform.localPosition.y, Mathf.SmoothStep(startingPos, targetPos, time / dTime));
			yield return new WaitForSeconds(0.03f);
			time += 0.03f;
		}
	}

	/// <summary>
	/// Fades the cannon's second material alpha from 1 toward 0 in 0.03 steps, reusing the body's
	/// RGB.
	/// </summary>
	IEnumerator DestroyCannon()
	{
		float time = 0;


		while (time < 1f)
		{
			Color color =  body.GetComponent<Renderer>().materials[1].color;
			color.a = 1 - time;
			cannon.GetComponent<Renderer>().materials[1].color = color;

			yield return new WaitForSeconds(0.03f);
			time += 0.03f;
		}

		yield return new WaitForSeconds(0.03f);
	}




	
	/// <summary>
	/// After a random 0–0.5 s offset, checks every 0.5 s and turns the flamethrower on while the
	/// yaw is below 70 or above 290 degrees, a 140-degree window around 0, and the player has
	/// health left. Once the flamethrower's health is gone the loop keeps running but changes
	/// nothing.
	/// </summary>
	IEnumerator checkFlamethrowerAngle()
	{
		yield return new WaitForSeconds (Random.RandomRange(0f, 0.5f));
		
		while (true)
		{
			if (flamethrowerHP.health > 0)
			{
				float angle = _transform.eulerAngles.y;
				
				if ((angle < 70 || angle > 290) && _cmn.playerScript.health > 0f)
				{
					EnableFlamethrower(true);
				}
				else EnableFlamethrower(false);
			}
			
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// Same yaw window as the flamethrower, checked every 0.1 s and without the player-health
	/// condition.
	/// </summary>
	IEnumerator checkPhase2Angle()
	{
		phase2Angle = false;
		while (true)
		{
			float angle = _transform.eulerAngles.y;
			
			if (angle < 70 || angle > 290)
			{
				phase2Angle = true;
			}
			else phase2Angle = false;
			
			yield return new WaitForSeconds (0.1f);
		}
	}
}
