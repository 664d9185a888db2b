/// <summary>
/// Holds the player craft's health, shield and rage energy, and builds its gun damage and visible
/// model from equipped items in Awake. Awake runs InitHP, initGuns and initModel in that order,
/// reading values through X and destroying model parts for items that are not equipped. hit sends
/// damage into rage energy when _cmn.plus1Design is set; otherwise damage goes through the shield
/// first, then health, and calls gameOver once health reaches zero. Update runs the start-of-round
/// grace timer, shield regeneration, queued healing, rapid fire and slow motion, and makes the
/// wreck fall once the shared CommonScript reports game over.
/// </summary>
public class PlayerScript : UnityEngine.MonoBehaviour, IDamageable<float>
{
	public UnityEngine.GameObject explode;

	[UnityEngine.HideInInspector]
	public UnityEngine.LayerMask hitMask;

	/// <summary>
	/// Overwritten by InitHP during Awake, so this default only applies before Awake runs.
	/// </summary>
	[UnityEngine.HideInInspector]
	public float max_health = 500f;
	[UnityEngine.HideInInspector]
	public float health = 500f;
	[UnityEngine.HideInInspector]
	public UnityEngine.Transform _transform;
	[UnityEngine.HideInInspector]
	public UnityEngine.Transform _aim;
	[UnityEngine.HideInInspector]
	public float shield;
	[UnityEngine.HideInInspector]
	public float overcharge;
	[UnityEngine.HideInInspector]
	public float max_shield = 500f;
	[UnityEngine.HideInInspector]
	public float rageEnergy = 500f;
	[UnityEngine.HideInInspector]
	public float max_rageEnergy = 500f;
	[UnityEngine.HideInInspector]
	public float max_overcharge = 500f;
	/// <summary>
	/// Set to 0.1 on each hit that gets past the grace and end-of-round checks, and counted down to
	/// zero in Update; PlayerUI shows its overlay at full alpha while it is positive.
	/// </summary>
	[UnityEngine.HideInInspector]
	public float hitCounter;

	public UnityEngine.Renderer rendererBody;
	public UnityEngine.GameObject corpse;
	public UnityEngine.AudioClip[] glassClips;

	private UnityEngine.RaycastHit rayHit;
	/// <summary>
	/// Set to 2 by hit; shield regeneration in Update waits until this has counted down to zero.
	/// </summary>
	private float lastHit;
	private cameraScript camScript;
	private float lastBuildingHit;
	private float specialWeapon;
	private bool specialCharged;
	private CommonScript _cmn;
	/// <summary>
	/// While true, hit returns early, so damage is ignored for the first 3 scaled seconds counted
	/// in Update.
	/// </summary>
	private bool startCounterRunning = true;
	private float startCounter;
	/// <summary>
	/// Grows each frame in updateGameOver while the wreck falls; continueGame puts it back to 750.
	/// </summary>
	private float fallSpeed = 750f;
	/// <summary>
	/// Rage energy drained per scaled second in updatePlus1.
	/// </summary>
	private float healthDec = 250f;
	/// <summary>
	/// heal sets this to 0.5, which pauses the rage drain in updatePlus1 until it runs out.
	/// </summary>
	public float energyDecDelay;

	[UnityEngine.HideInInspector]
	public bool activeGuns;
	public float dmgMultiplier = 1f;
	public float shotScale = 1f;
	[UnityEngine.HideInInspector]
	public float gun1dmg;
	[UnityEngine.HideInInspector]
	public float gun2dmg;
	[UnityEngine.HideInInspector]
	public float gun3dmg;
	[UnityEngine.HideInInspector]
	public float missileDmg;

	private UnityEngine.GameObject trails;

	private UnityEngine.AudioSource[] audioSource;

	[UnityEngine.HideInInspector]
	public bool quickDeath;
	private float rapidFireDuration;
	private float slowMotionDuration;
	/// <summary>
	/// Healing queued by heal and paid out a little each frame by updateHealing.
	/// </summary>
	private float hpToAdd = 0f;

	public PlayerScript(){}

	private void Start()
	{
	}

	/// <summary>
	/// Health starts at 200 plus the three armor stats, and the shield is the sum of the three
	/// shield stats; with armor stats of 100 each, max_health is 500. In the tutorial both values
	/// are replaced outright by 3000 and 2000.
	/// </summary>
	private void InitHP()
	{
		max_health = 200f;
		max_health += X.getNormeraPrimaryStat(X.EquipItem.Armor_Cabin);
		max_health += X.getNormeraPrimaryStat(X.EquipItem.Armor_Wings);
		max_health += X.getNormeraPrimaryStat(X.EquipItem.Armor_Motor);
		health = max_health;

		max_shield = 0f;
		max_shield += X.getNormeraPrimaryStat(X.EquipItem.Shields_Front);
		max_shield += X.getNormeraPrimaryStat(X.EquipItem.Shields_Edge);
		max_shield += X.getNormeraPrimaryStat(X.EquipItem.Shields_Top);
		shield = max_shield;

		if (X.i.IsTutorial())
		{
			max_health = 3000f;
			health = max_health;
			max_shield = 2000f;
			shield = max_shield;
		}
	}

	/// <summary>
	/// Only stores the values here; pooled shots get them when UpdatePlayerGunDMG runs.
	/// </summary>
	public void initGuns()
	{
		gun1dmg = X.getNormeraPrimaryStat(X.EquipItem.Plasma);
		gun2dmg = X.getNormeraPrimaryStat(X.EquipItem.Minigun);
		gun3dmg = X.getNormeraPrimaryStat(X.EquipItem.Laser);
		missileDmg = X.getNormeraPrimaryStat(X.EquipItem.Rockets);

		if (X.i.IsTutorial())
		{
			UnityEngine.Debug.Log("DMG ++++++++");
			gun1dmg = 20f;
			gun2dmg = 20f;
			gun3dmg = 20f;
			missileDmg = 0f;
		}
	}

	/// <summary>
	/// Outside the tutorial, an empty equipped skin leaves the default textures alone. Otherwise
	/// each texture path is a base name plus the skin suffix, so with "_draco" the body loads
	/// "low_skins/raketa_draco".
	/// </summary>
	private void SetSkins()
	{
		if (InventoryItem.equippedSkin.Equals(string.Empty) && !X.i.IsTutorial())
		{
			return;
		}

		string skin = InventoryItem.equippedSkin;
		if (X.i.IsTutorial())
		{
			skin = "_draco";
		}

		SetTexture("raketa_low/body", "low_skins/raketa" + skin);
		SetTexture("raketa_low/cabin_armor_1", "low_skins/armory" + skin);
		SetTexture("raketa_low/cabin_armor_2", "low_skins/armory" + skin);
		SetTexture("raketa_low/cabin_armor_3", "low_skins/armory" + skin);
		SetTexture("raketa_low/wings_armor_1", "low_skins/armory" + skin);
		SetTexture("raketa_low/wings_armor_2", "low_skins/armory" + skin);
		SetTexture("raketa_low/wings_armor_3", "low_skins/armory" + skin);
		SetTexture("raketa_low/motor_1_armor", "low_skins/e1" + skin + "_armor");
		SetTexture("raketa_low/motor_2_armor", "low_skins/e2" + skin + "_armor");
		SetTexture("raketa_low/motor_3_armor", "low_skins/e3" + skin + "_armor");
		SetTexture("raketa_low/motor_2", "low_skins/e2" + skin);
		SetTexture("raketa_low/motor_3", "low_skins/e3" + skin);

		// This swap happens after every other part is textured, so only motor_1 uses the "_skulls"
		// suffix for these three skins.
		if (skin.Equals("_alien") || skin.Equals("_devilram") || skin.Equals("_human"))
		{
			skin = "_skulls";
		}
		SetTexture("raketa_low/motor_1", "low_skins/e1" + skin);
	}

	private void SetTexture(string part, string texture)
	{
		// Reading Renderer.material gives this renderer its own material instance, so the texture
		// change affects only this craft.
		base.transform.FindChild(part).gameObject.GetComponent<UnityEngine.Renderer>().material.SetTexture("_MainTex", UnityEngine.Resources.Load(texture) as UnityEngine.Texture);
	}

	/// <summary>
	/// Copies the stored damage onto every pooled shot of each of the three gun types; initGuns
	/// must run first or the shots keep their old damage.
	/// </summary>
	public void UpdatePlayerGunDMG()
	{
		for (int i = 0; i < Pool.Instance.playerShots1s.Length; i++)
		{
			Pool.Instance.playerShots1s[i].damage = gun1dmg;
		}
		for (int j = 0; j < Pool.Instance.playerShots2s.Length; j++)
		{
			Pool.Instance.playerShots2s[j].damage = gun2dmg;
		}
		for (int k = 0; k < Pool.Instance.playerShots3s.Length; k++)
		{
			Pool.Instance.playerShots3s[k].damage = gun3dmg;
		}
	}

	private void removePart(string path)
	{
		// Uses _transform, so Awake must assign it before initModel calls this.
		UnityEngine.Object.Destroy(_transform.FindChild(path).gameObject);
	}

	/// <summary>
	/// Exactly one engine model survives. The armored motor variants are kept when the Armor_Motor
	/// level is not -1. An Engines level of 0 keeps motor 1, level 1 keeps motor 2, and any other
	/// level keeps motor 3.
	/// </summary>
	private void initModel()
	{
		SetSkins();
		string prefix = "raketa_low/";

		if (X.i.IsTutorial())
		{
			removePart(prefix + "motor_1");
			removePart(prefix + "motor_2");
			removePart(prefix + "motor_3");
			removePart(prefix + "motor_1_armor");
			removePart(prefix + "motor_2_armor");
			removePart(prefix + "guns_laser");
			_cmn.camScript.setPlayerAudioClip(1);
			return;
		}

		if (X.getNormeraItemLevel(X.EquipItem.Armor_Motor) == -1)
		{
			removePart(prefix + "motor_1_armor");
			removePart(prefix + "motor_2_armor");
			removePart(prefix + "motor_3_armor");
			if (X.getNormeraItemLevel(X.EquipItem.Engines) == 0)
			{
				removePart(prefix + "motor_2");
				removePart(prefix + "motor_3");
			}
			else if (X.getNormeraItemLevel(X.EquipItem.Engines) == 1)
			{
				removePart(prefix + "motor_1");
				removePart(prefix + "motor_3");
			}
			else
			{
				removePart(prefix + "motor_1");
				removePart(prefix + "motor_2");
			}
		}
		else
		{
			removePart(prefix + "motor_1");
			removePart(prefix + "motor_2");
			removePart(prefix + "motor_3");
			if (X.getNormeraItemLevel(X.EquipItem.Engines) == 0)
			{
				removePart(prefix + "motor_2_armor");
				removePart(prefix + "motor_3_armor");
			}
			else if (X.getNormeraItemLevel(X.EquipItem.Engines) == 1)
			{
				removePart(prefix + "motor_1_armor");
				removePart(prefix + "motor_3_armor");
			}
			else
			{
				removePart(prefix + "motor_1_armor");
				removePart(prefix + "motor_2_armor");
			}
		}

		if (X.getNormeraItemLevel(X.EquipItem.Laser) == -1)
		{
			removePart(prefix + "guns_laser");
		}
		if (X.getNormeraItemLevel(X.EquipItem.Minigun) == -1)
		{
			removePart(prefix + "guns_minigun");
		}
		if (X.getNormeraItemLevel(X.EquipItem.Plasma) == -1)
		{
			removePart(prefix + "guns_plasma");
		}

		// An armor level L keeps pieces 1 to L+1. For example, level 1 removes only piece 3, and
		// level -1 removes all three.
		if (X.getNormeraItemLevel(X.EquipItem.Armor_Cabin) < 0)
		{
			removePart(prefix + "cabin_armor_1");
		}
		if (X.getNormeraItemLevel(X.EquipItem.Armor_Cabin) < 1)
		{
			removePart(prefix + "cabin_armor_2");
		}
		if (X.getNormeraItemLevel(X.EquipItem.Armor_Cabin) < 2)
		{
			removePart(prefix + "cabin_armor_3");
		}
		if (X.getNormeraItemLevel(X.EquipItem.Armor_Wings) < 0)
		{
			removePart(prefix + "wings_armor_1");
		}
		if (X.getNormeraItemLevel(X.EquipItem.Armor_Wings) < 1)
		{
			removePart(prefix + "wings_armor_2");
		}
		if (X.getNormeraItemLevel(X.EquipItem.Armor_Wings) < 2)
		{
			removePart(prefix + "wings_armor_3");
		}

		// Picks the camera's player audio clip from the gun combination; if neither gun is
		// equipped, no clip is set here.
		bool hasMinigun = X.getNormeraItemLevel(X.EquipItem.Minigun) != -1;
		bool hasLaser = X.getNormeraItemLevel(X.EquipItem.Laser) != -1;
		if (hasMinigun && !hasLaser)
		{
			_cmn.camScript.setPlayerAudioClip(0);
		}
		else if (!hasMinigun && hasLaser)
		{
			_cmn.camScript.setPlayerAudioClip(1);
		}
		else if (hasMinigun && hasLaser)
		{
			_cmn.camScript.setPlayerAudioClip(2);
		}
	}

	public bool isActive()
	{
		return true;
	}

	private void Awake()
	{
		startCounter = 0f;
		startCounterRunning = true;
		// _transform and _cmn have to be set before InitHP and initModel, which use them.
		_transform = base.transform;
		_aim = _transform.FindChild("aim");
		camScript = UnityEngine.Camera.main.gameObject.GetComponent<cameraScript>();
		_cmn = CommonScript.Instance;
		InitHP();
		initGuns();
		initModel();
		trails = base.transform.FindChild("trail").gameObject;
		audioSource = base.gameObject.GetComponents<UnityEngine.AudioSource>();
	}

	public void hit(float dmg)
	{
		// The -1 sentinel is left unscaled so it still means an instant kill.
		if (quickDeath && dmg != -1f)
		{
			dmg *= 100f;
		}
		if (startCounterRunning || _cmn.endOfRound)
		{
			return;
		}

		hitCounter = 0.1f;
		lastHit = 2f;
		if (health > 0f)
		{
			_cmn.playSound(glassClips[UnityEngine.Random.Range(0, glassClips.Length)], 1f);
		}

		// In plus1 mode a hit only drains rage energy: no camera shake, and health and shield stay
		// unchanged.
		if (_cmn.plus1Design)
		{
			rageEnergy -= dmg;
			if (rageEnergy <= 0f)
			{
				_cmn.deactivateSpecial();
			}
			return;
		}

		camScript.shake = 0.5f;
		camScript.shakeScale = 5f;
		// -1 empties the shield and deals exactly the current health, so the craft reaches 0 and
		// gameOver is called.
		if (dmg == -1f)
		{
			shield = 0f;
			dmg = health;
		}

		if (shield <= 0f)
		{
			health -= dmg;
			_cmn.glass.updateCraks(health, max_health);
			if (health <= 0f)
			{
				gameOver();
			}
		}
		else
		{
			// Overflow damage carries into health. With shield 30 and damage 50, the shield goes
			// to -20, health loses 20, and the shield is set to 0.
			shield -= dmg;
			if (shield < 0f)
			{
				health += shield;
				shield = 0f;
				_cmn.glass.updateCraks(health, max_health);
				if (health <= 0f)
				{
					gameOver();
				}
			}
		}
	}

	/// <summary>
	/// Brings the craft back after death: hides the corpse, resets its local pose, refills health
	/// and shield and resets the fall speed.
	/// </summary>
	public void continueGame()
	{
		CommonScript.Instance.musicVolume = 0.5f;
		corpse.SetActive(false);
		_transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
		_transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0f, 0f, 0f));
		health = max_health;
		shield = max_shield;
		fallSpeed = 750f;
	}

	/// <summary>
	/// Adds health right away, capped at max_health, unlike heal, which queues healing for
	/// updateHealing to pay out over frames.
	/// </summary>
	public void addHp(float val)
	{
		health += val;
		if (health > max_health)
		{
			health = max_health;
		}
		_cmn.glass.updateCraks(health, max_health);
		base.gameObject.GetComponent<UnityEngine.ParticleSystem>().Play();
	}

	public void addShield(float val)
	{
		shield += val;
		if (shield > max_shield)
		{
			shield = max_shield;
		}
	}

	private void gameOver()
	{
		// The shared _cmn.gameOver flag makes the death sequence start only once, even if several
		// hits arrive at zero health.
		if (_cmn.gameOver)
		{
			return;
		}

		if (camScript.gameMenu != null)
		{
			UnityEngine.Debug.Log("whaaat 3");
			camScript.gameMenu.closeWindow();
		}
		// Puts the time scale back to 1 before the death sound, corpse and explosion coroutine
		// start.
		_cmn.setTimeScale(1f);
		_cmn.playSound(audioSource[0]);
		CommonScript.Instance.musicVolume = 0f;
		corpse.SetActive(true);
		health = 0f;
		camScript.shake = 0.1f;
		camScript.shakeScale = 3f;
		_cmn.gameOver = true;
		camScript.player_gun.SetActive(false);
		StartCoroutine(playerExplosion());
	}

	public void activateTrail(bool active)
	{
		// Turning the trail off is delayed 0.2 seconds by the coroutine; turning it on is
		// immediate.
		if (!active)
		{
			StartCoroutine(activateTrail());
		}
		else
		{
			trails.SetActive(true);
		}
	}

	private void OnTriggerEnter(UnityEngine.Collider col)
	{
	}

	private void OnCollisionEnter(UnityEngine.Collision collision)
	{
	}

	private void OnCollisionExit(UnityEngine.Collision collision)
	{
	}

	private void Update()
	{
		if (startCounterRunning)
		{
			startCounter += CommonScript.Instance.scaledDelta;
			if (startCounter >= 3f)
			{
				startCounterRunning = false;
			}
		}

		updatePlus1();
		updateHealing();
		updateShotScale();
		updateSlowMotion();

		if (lastHit > 0f)
		{
			lastHit -= UnityEngine.Time.deltaTime;
		}
		else if (!_cmn.plus1Design && shield < max_shield && !_cmn.gameOver)
		{
			// Refills max_shield / PlayerData.shieldRegen per scaled second. With a max of 500 and
			// shieldRegen 5, that is 100 per second, so an empty shield is full again in 5
			// seconds.
			shield += _cmn.scaledDelta * max_shield / PlayerData.shieldRegen;
			if (shield > max_shield)
			{
				shield = max_shield;
			}
		}

		if (hitCounter > 0f)
		{
			hitCounter -= UnityEngine.Time.deltaTime;
			if (hitCounter <= 0f)
			{
				hitCounter = 0f;
			}
		}

		if (_cmn.gameOver)
		{
			updateGameOver();
		}
	}

	private void updateGameOver()
	{
		// fallSpeed grows by 640 per scaled second. The craft drops by half of fallSpeed each
		// scaled second while it is pushed forward and rolled.
		fallSpeed += _cmn.scaledDelta * 640f;
		UnityEngine.Vector3 pos = _transform.position;
		_transform.position = new UnityEngine.Vector3(pos.x, pos.y - fallSpeed / 2f * _cmn.scaledDelta, pos.z);
		_transform.Translate(0f, 0f, _cmn.scaledDelta * fallSpeed * 130f * _cmn.scaledDelta);
		_transform.Rotate(0f, 0f, _cmn.scaledDelta * fallSpeed * 7f * _cmn.scaledDelta);
	}

	private void updatePlus1()
	{
		if (!_cmn.plus1Design)
		{
			return;
		}

		// Drain waits for energyDecDelay, then runs at healthDec per scaled second.
		// deactivateSpecial is then called on every frame while energy stays at zero or below.
		if (energyDecDelay > 0f)
		{
			energyDecDelay -= _cmn.playerScaledDelta;
		}
		else if (rageEnergy > 0f)
		{
			rageEnergy -= healthDec * _cmn.scaledDelta;
		}
		else
		{
			_cmn.deactivateSpecial();
		}
	}

	private void updateShotScale()
	{
		// While the timer runs, damage is doubled and shots are scaled by 6. Both go back to 1
		// when the timer, counted in player time scale, expires.
		if (rapidFireDuration > 0f)
		{
			dmgMultiplier = 2f;
			shotScale = 6f;
			rapidFireDuration -= UnityEngine.Time.deltaTime * _cmn.playerTimeScale;
			if (rapidFireDuration <= 0f)
			{
				dmgMultiplier = 1f;
				shotScale = 1f;
				rapidFireDuration = 0f;
			}
		}
	}

	public void activateRapidFire(float _duration)
	{
		// Replaces any time still left instead of adding to it.
		rapidFireDuration = _duration;
	}

	private void updateSlowMotion()
	{
		if (slowMotionDuration > 0f)
		{
			// Sets the game time scale to 0.4 again every frame of the effect, and back to 1 once
			// it expires.
			_cmn.setGameTimeScale(0.4f);
			slowMotionDuration -= UnityEngine.Time.deltaTime;
			if (slowMotionDuration <= 0f)
			{
				slowMotionDuration = 0f;
				_cmn.setGameTimeScale(1f);
			}
		}
	}

	public void activateSlowMotion(float _duration)
	{
		slowMotionDuration = _duration;
	}

	private void updateHealing()
	{
		if (hpToAdd > 0f)
		{
			// Pays out at most playerTimeScale health per frame. At a scale of 1, queued healing
			// of 2.5 arrives as 1, 1 and 0.5 over three frames.
			float step = 1f * _cmn.playerTimeScale;
			if (step > hpToAdd)
			{
				health += hpToAdd;
				hpToAdd = 0f;
			}
			else
			{
				health += step;
				hpToAdd -= step;
			}
			if (health > max_health)
			{
				health = max_health;
			}
		}
	}

	public void heal(float _amount)
	{
		// In plus1 mode healing becomes rage energy, and anything above the cap moves into
		// overcharge. With rage at 480 of 500, healing 50 fills rage and adds 30 to overcharge,
		// which is capped at max_overcharge.
		if (_cmn.plus1Design)
		{
			rageEnergy += _amount;
			energyDecDelay = 0.5f;
			if (rageEnergy > max_rageEnergy)
			{
				overcharge += rageEnergy - max_rageEnergy;
				rageEnergy = max_rageEnergy;
			}
			if (overcharge > max_overcharge)
			{
				overcharge = max_overcharge;
			}
		}
		else
		{
			hpToAdd += _amount;
		}
	}

	public float getSpecialWeaponCharge()
	{
		return specialWeapon;
	}

	public bool isSpecialCharged()
	{
		return specialCharged;
	}

	public void resetSpecial()
	{
		// Clears the special weapon charge and its charged flag.
		specialWeapon = 0f;
		specialCharged = false;
	}

	public void stopCollide()
	{
	}

	public UnityEngine.Vector2 getScreenPos()
	{
		return camScript.playerPos;
	}

	private System.Collections.IEnumerator activateTrail()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		trails.SetActive(false);
	}

	/// <summary>
	/// Sets off 13 explosions, each within 400 units of the craft on every axis, about 0.24 to 0.4
	/// seconds apart. After the ninth one it adds this round's kills and coins to the totals, saves
	/// them, and shows the tutorial dialog or the result window. At the end it stops both game and
	/// player time.
	/// </summary>
	private System.Collections.IEnumerator playerExplosion()
	{
		float randomPos = 400f;
		for (int i = 0; i < 13; i++)
		{
			UnityEngine.Vector3 pos = _transform.position;
			UnityEngine.Vector3 explosionPos = new UnityEngine.Vector3(
				pos.x + UnityEngine.Random.Range(-randomPos, randomPos),
				pos.y + UnityEngine.Random.Range(-randomPos, randomPos),
				pos.z + UnityEngine.Random.Range(-randomPos, randomPos));
			_cmn.addExplosion(explosionPos, 2000f, ExplosionType.ENEMY_01);
			yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(240, 400) / 1000f);

			if (i == 8)
			{
				X.i.totalKills += _cmn.enemiesKilled;
				X.i.totalCoins += _cmn.coinsCollected;
				X.saveData();
				if (X.i.IsTutorial())
				{
					_cmn.showDialog(3);
				}
				else
				{
					X.createNormeraResultWindow(_cmn, false, _cmn.coinsCollected, X.i.totalCoins, _cmn.enemiesKilled, X.i.totalKills, _cmn.structuresDestroyed);
				}
				_cmn.playSound(audioSource[1]);
				_cmn.silent = true;
			}
		}
		_cmn.setGameTimeScale(0f);
		_cmn.setPlayerTimeScale(0f);
	}

	public float getCollisionDamage()
	{
		// Gives the shared collision damage from PlayerData, whatever the craft's state.
		return PlayerData.playerCollisionDmg;
	}
}
