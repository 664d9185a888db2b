/*
 * A pooled pickup (credit, big credit or HP) that grows into view, drifts with an easing initial
 * speed, is pulled toward the player inside the magnet range, and is collected once it comes
 * within pickup distance. Awake reads the magnet upgrade and screen ratio once. OnEnable resets
 * the state and starts Show. Update moves the pickup and checks for collection. Collecting starts
 * the Destroy coroutine, which pops the pickup and then deactivates it so it can be reused. Update
 * writes scaledDelta, and both coroutines read it for their lerp steps.
 */
using UnityEngine;
using System.Collections;

public class Credit : MonoBehaviour
{
	private float activeDistance;
	private tk2dAnimatedSprite _sprite;
	public bool active;
	private Vector2 screenPos;
	private Vector2 startPos;
	private GameObject player;

	/// <summary>
	/// Base pickup radius; Awake multiplies it by ratioW once, so a 0.5 ratio gives 30.
	/// </summary>
	private float Applydistance = 60;

	private float distance;
	private Transform _Transform;
	private Transform _playerTransform;
    private PlayerScript _playerScript;
	private cameraScript _cameraScript;
	private float activeTime;
	private bool destroyed;
	private float defaultScale = 1f;
	public CreditType type = CreditType.CREDIT;
	private CommonScript _cmn;
	private float scaledDelta;
	private float xSpeed;
	private float ySpeed;
	private float xAcc;
	private float yAcc;
	private float deltaX;
	private float deltaY;
	private float tpX;

	private float magnetSpeed;
	private float animationSpeed=15;
	public AudioClip bigCreditAudio;
	public AudioClip repairAudio;

	void Start ()
	{
	}

	void Awake ()
	{
		_Transform = gameObject.transform;
        _cmn = CommonScript.Instance;

        // With a magnet level above -1, the pull range grows with progress: at progress 1 on a
        // 1920-wide screen, (1+1)*(1920/4) = 960, and magnetSpeed = 1 + 2/10 = 1.2.
        if (X.getNormeraItemLevel(X.EquipItem.Magnet) > -1) {
            activeDistance = (X.getNormeraItemProgressLevel(X.EquipItem.Magnet) + 1) * (Screen.width / 4);
            magnetSpeed = 1f + ((X.getNormeraItemProgressLevel(X.EquipItem.Magnet) + 1) / 10f);
        }
		else
		{
			activeDistance=0;
			magnetSpeed =0;
		}

		Applydistance *= _cmn.ratioW;

		player = _cmn.player;
		_playerScript = _cmn.playerScript;
		_cameraScript = _cmn.camScript;
		_playerTransform = player.transform;
		
		// The pickup starts at zero scale so that Show can grow it in.
		_Transform.localScale = new Vector3 (0, 0, 1);
		setDefaultScale ();
		// Collection is decided by the distance check in Update, so the collider is removed.
		Destroy (gameObject.GetComponent<Collider> ());
	}


	void OnEnable ()
	{
		active = true;
		activeTime = 0;
		_Transform = gameObject.transform;
		destroyed = false;
		_Transform.localScale = new Vector3 (0, 0, 1);
		setDefaultScale ();
		StartCoroutine (Show ());
	}

	void OnDisable ()
	{
		active = false;
		activeTime = 0;
		_Transform = gameObject.transform;
		_Transform.localScale = new Vector3 (0, 0, 1);
		StopCoroutine ("Show");
		StopCoroutine ("Destroy");
	}

	void Update ()
	{
      
		scaledDelta = _cmn.scaledDelta;

		if (!destroyed && !_cmn.gameOver) {
			deltaX = Mathf.Abs (_cameraScript.playerPos.x - _Transform.position.x);
			deltaY = Mathf.Abs (_cameraScript.playerPos.y - _Transform.position.y);
			// Cheap distance estimate: for dx=30 and dy=40 it gives 0.5*(30+40+40) = 55, against a
			// true length of 50.
			distance = 0.5f * (deltaX + deltaY + (Mathf.Max (deltaX, deltaY)));

            // At the end of a round, every remaining pickup within 1500 units is pulled in at
            // speed 1.
            if (_cmn.endOfRound) {
                magnetSpeed = 1;
                activeDistance = 1500;
            }

			if (distance < activeDistance) {
                Vector2 vec1 = new Vector2(_cameraScript.playerPos.x, _cameraScript.playerPos.y);
                Vector2 vec2 = new Vector2(_Transform.position.x, _Transform.position.y);
                // Points from the player to the pickup; subtracting it below moves the pickup
                // toward the player.
                Vector2 normVec = (-vec1 + vec2).normalized;
				activeTime += scaledDelta;
				// The step is scaledDelta*(activeDistance-distance)*magnetSpeed, so the pull
				// weakens as the pickup gets closer.
				_Transform.position = new Vector3 (_Transform.position.x - normVec.x * scaledDelta*(activeDistance - distance)* magnetSpeed,
					_Transform.position.y - normVec.y * scaledDelta*(activeDistance - distance)* magnetSpeed, _Transform.position.z);
			} else {
				activeTime = 0;
			}
			// The launch speed from setSpeed decays toward zero at a rate of 3*scaledDelta per
			// frame, and Translate applies it doubled in local space.
			xSpeed = Mathf.Lerp (xSpeed, 0, 3 * scaledDelta);
			ySpeed = Mathf.Lerp (ySpeed, 0, 3 * scaledDelta);
			_Transform.Translate (xSpeed * 2, ySpeed * 2, 0);

			// A pickup that falls below -Screen.height/10 is deactivated without giving any
			// reward.
			if (_Transform.position.y < -Screen.height / 10f) {
				active = false;
				gameObject.SetActive (false);
			}

			if (distance < Applydistance && !_cmn.gameOver) {
				if (type == CreditType.CREDIT) {
					// For example, a coinValue of 5 with doubleCoins set adds 10.
					X.i.normeraAddCredits (PlayerData.coinValue * (X.doubleCoins ? 2 : 1));
					_cmn.coinsCollected += PlayerData.coinValue * (X.doubleCoins ? 2 : 1);
					_cmn.playCoinSound();
				} else if (type == CreditType.CREDIT_BIG) {
					X.i.normeraAddCredits (PlayerData.coinValue *  PlayerData.bigCoinValue * (X.doubleCoins ? 2 : 1));
					_cmn.coinsCollected += PlayerData.coinValue * PlayerData.bigCoinValue * (X.doubleCoins ? 2 : 1);
					_cmn.playSound (bigCreditAudio, 1f);
				}
                else if (type == CreditType.HP)
                {
                    // Heals bonusHealthRegen percent of max health: 20 with a max of 500 gives
                    // 100.
                    _cmn.playerScript.addHp(_cmn.playerScript.max_health * (PlayerData.bonusHealthRegen / 100f));
                    _cmn.playSound(repairAudio, 1f);
                }
				StopCoroutine ("Show");
				StopCoroutine ("startRandomAnimation");
				// Destroy sets destroyed before its first yield, so the reward cannot be granted
				// again on the next frame.
				StartCoroutine (Destroy ());
			}
		}
	}


	/// <summary>
	/// Grows toward 1.4x until the scale passes 1.2x, then shrinks toward zero until the scale is
	/// at or below defaultScale, and then deactivates the object.
	/// </summary>
	IEnumerator Destroy ()
	{
		destroyed = true;
		while (_Transform.localScale.x < defaultScale*1.2f) {
			_Transform.localScale = new Vector3 (Mathf.Lerp (_Transform.localScale.x, defaultScale*1.4f, scaledDelta * animationSpeed),
				Mathf.Lerp (_Transform.localScale.y, defaultScale*1.4f, scaledDelta * animationSpeed), 
				_Transform.localScale.z);
			
			yield return new WaitForSeconds (0.02f);
		}
		while (_Transform.localScale.x > defaultScale*1f) {
			_Transform.localScale = new Vector3 (Mathf.Lerp (_Transform.localScale.x, 0, scaledDelta * animationSpeed),
				Mathf.Lerp (_Transform.localScale.y, 0, scaledDelta * animationSpeed), 
				_Transform.localScale.z);
			
			yield return new WaitForSeconds (0.02f);
		}
		active = false;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Aims at 1.4x so the lerp overshoots and finishes quickly, then snaps to exactly
	/// defaultScale. It stops early if collection has begun.
	/// </summary>
	IEnumerator Show ()
	{
		while (_Transform.localScale.x < defaultScale && !destroyed) {
			_Transform.localScale = new Vector3 (Mathf.Lerp (_Transform.localScale.x, defaultScale*1.4f, scaledDelta * animationSpeed),
				Mathf.Lerp (_Transform.localScale.y, defaultScale*1.4f, scaledDelta * animationSpeed), 
				_Transform.localScale.z);
			yield return new WaitForSeconds (0.02f);
		}
		_Transform.localScale = new Vector3 (defaultScale, defaultScale, _Transform.localScale.z);
	}

	void setDefaultScale ()
	{
		defaultScale = _cmn.ratioW*2.5f;
	}

	public void setSpeed (float _x,float _y)
	{
		// Divided by 15: an input of 30 gives 2, which moves the pickup 4 units on the first
		// frame.
		xSpeed = _x/15f;
		ySpeed = _y/15f;
	}
}
