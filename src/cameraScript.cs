/*
 * Drives the player ship and the camera from touch or mouse input each frame. The input point is
 * raycast onto layer 10 to set a ground destination, the ship moves toward it and banks with the
 * drag, and the camera follows the ship sideways within bounds, with shake, zoom and blur layered
 * on top. Releasing the input pauses into slow motion and opens a game menu, and the menu's open
 * and close callbacks freeze or restore the shared time scales and the music. In relative control
 * the ship keeps its offset from where the touch began; in absolute control it follows the finger
 * directly.
 */
using UnityEngine;
using System.Collections;

public class cameraScript : MonoBehaviour , GameMenuDelegate {

	public  bool relativeControl = false;

	GameObject player;
	[HideInInspector]
	public  GameObject player_gun;

	Transform[] nav_point;
	GameObject playerGun;
	Transform playerTransform;
	public Transform _Transform;
	public  GrayscaleEffect grayscaleEffect;


	Vector3 shakePosition;
	public float shake;
	public float shakeScale = 1;
	Vector2 destination;

	/// <summary>
	/// These use the same -9999 sentinel as _NULL; relativeX holding it means the next touch starts
	/// a new relative drag.
	/// </summary>
	float relativeX = -9999;
	float relativeXDelta  = -9999;
	float relativeYDelta  = -9999;
	public GameObject shotObj;
	public GameObject shotRapid;



	float WIDTH ;

	bool intro = true;
	public Vector2 lastPositionCast = new Vector2(0,0);

	bool touched;
	CommonScript _cmn;

	[HideInInspector]
	public Blur motionBlur;

	float screen_1_3;
	float screen_2_3;

	public Material[] materials;

	public bool LEAN = false;
	public bool LOW_QUALITY = false;

	public AudioClip[] playerGunSound;

	public float moveDelta = 2;

	Vector2 touchDelta;
	/// <summary>
	/// Half-width of the camera's sideways travel; getCameraBounds lowers it to 1000 when LEAN is
	/// off.
	/// </summary>
	float camera_bounds = 3000;

	Vector2 touch;
	bool shootSound;

	/// <summary>
	/// Sentinel for "no input" in touch.x and for "no drag anchor" in relativeX.
	/// </summary>
	int _NULL = -9999;


	public GameObject[] primaryWeapons;

	public GameMenu gameMenu;

	[HideInInspector]
	public bool gameMenuOpened = false;
	float cameraYpos;

	public float fieldOfWiev = 63;
	public float zoomSpeed = 1;

	public Vector2  playerPos;

	Quaternion defaultRoatation;
	
	
	/// <summary>
	/// Number of updates to skip input and movement after leaving pause; it counts down only while
	/// no menu is open.
	/// </summary>
	int absoluteControlDelay=0;

	/// <summary>
	/// Restores the control style from settings and full time scales. It starts or stops music only
	/// if the music setting changed while the menu was open.
	/// </summary>
	void GameMenuDelegate.menuClosed() {

		if (X.i.controlStyleSetting == X.ControlStyle.Relative) {
			relativeControl = true;
		} else {
			relativeControl = false;
		}


		// When the menu closes from pause, control waits two updates before resuming.
		if (_cmn.paused) {
			absoluteControlDelay = 2;

		}

		gameMenuOpened = false;
		_cmn.targetGameTimeScale = 1;
		_cmn.targetPlayerTimeScale = 1;

		if (!wasMusicOn && X.isMusicOn()) {
			_cmn.playMusic(_cmn.GetComponent<AudioSource>(),true);

		} else if (wasMusicOn && !X.isMusicOn()) {
			_cmn.GetComponent<AudioSource>().Stop();
		}
	}
	/// <summary>
	/// Forces relative control while the menu is up, stops the gun sound and saves the music
	/// setting to compare on close. It sets both the current and the target time scales to zero.
	/// </summary>
	void GameMenuDelegate.menuOpened() {


		relativeControl = true;
		if (_cmn.paused) {
			absoluteControlDelay = 2;
			
		}
		
		GetComponent<AudioSource>().Stop();
		
		if (!relativeControl) {
			setDestination( playerPos);
			
		}
		gameMenuOpened = true;
		wasMusicOn = X.isMusicOn ();
		_cmn.targetGameTimeScale = 0;
		_cmn.targetPlayerTimeScale = 0;
		_cmn.gameTimeScale = 0;
		_cmn.playerTimeScale = 0;


	}

	// Use this for initialization
	void Start () {
		initQuality();
		 
		shakePosition = new Vector3(0,0,0);
		shake = 0;

		// The player is looked up here rather than in Awake, so playerTransform stays null until
		// Start has run.
		player = GameObject.FindGameObjectWithTag("Player");
		playerTransform = player.transform;

	

	}

	void Awake() {
		_cmn = CommonScript.Instance;

		_Transform = gameObject.transform;
		cameraYpos  = _Transform.position.y;
		
		// Both thresholds are half the screen width, so the camera follows the ship on whichever
		// side of centre it sits.
		screen_1_3 = X.i.WIDTH/2;
		screen_2_3 = screen_1_3 * 1;

		lookAt = new GameObject();
		// The fourth primary weapon is the gun that shot() switches on and off.
		player_gun = primaryWeapons[3];

		// Caches nine nav points, point_0 to point_8, under the parent's nav_points child;
		// getNavPoint indexes this array without a range check.
		nav_point = new Transform[9];
		for (int i=0;i<9;i++) {
			nav_point[i] = transform.parent.FindChild("nav_points/point_"+i);
		}

		motionBlur = gameObject.GetComponent<Blur>();
		grayscaleEffect = gameObject.GetComponent<GrayscaleEffect>();

		if (X.i.controlStyleSetting == X.ControlStyle.Relative) {
			relativeControl  = true;
		}

		// The first destination is at z -2500; during the intro the ship flies there at speed 80.
		setDestination(new Vector2(0 ,-2500));

		StartCoroutine(GunPitchRandomizer());
	}


	

	public Transform getNavPoint(int _id){
		return nav_point[_id];
	}


	void initQuality(){
		Debug.Log("gulky "+SystemInfo.graphicsDeviceName);
		// Switches to vertex-lit rendering when the device has 128 MB or less of graphics memory,
		// two or fewer cores, or a matching graphics device name.
		if ( SystemInfo.graphicsMemorySize <= 128 || SystemInfo.processorCount <= 2  ||
		    SystemInfo.graphicsDeviceName.ToLower().Contains("tegra") ) {

		    Camera.main.renderingPath = RenderingPath.VertexLit ;
		}
	}


	public void setDestination(Vector2 dest){
		destination = dest;


	}





	void resetRotation() {
		playerTransform.Rotate(0,0,0); 
	}

	/// <summary>
	/// Raycasts a screen point against layer 10, out to 20000 units, and turns the hit into a
	/// ground destination (x, z). Absolute control pushes the target 1400 units forward, plus up to
	/// 100 more by touch height; for example, a mid-screen touch adds 50, for 1450. On a miss the
	/// destination stays the same, but the point is still recorded.
	/// </summary>
	void castPosiotion( Vector2 position){
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit = new RaycastHit();
		
		int layer_mask = 1<<10;
		if (Physics.Raycast( ray ,out hit, 20000,layer_mask)) {
			
			// When using casting the cameras height is ignored, so we set it to the player's height
			playerTransform.position = new Vector3(playerTransform.position.x, hit.point.y , playerTransform.position.z);


			if (relativeControl) {
				setDestination(new Vector2(hit.point.x, hit.point.z  ));
			} else {
				setDestination(new Vector2(hit.point.x, hit.point.z + 1400 + (position.y/Screen.height * 100)));
			}
		}

		lastPositionCast = position;

	}

	

	/// <summary>
	/// Keeps the gun object's active state in step with playerScript.activeGuns while input is
	/// held.
	/// </summary>
	void shot() {


		if (!player_gun.gameObject.activeInHierarchy && _cmn.playerScript.activeGuns) {
			player_gun.SetActive(true);
		} else if (player_gun.gameObject.activeInHierarchy && !_cmn.playerScript.activeGuns) {
			player_gun.SetActive(false);
		}
	}


	
	// Update is called once per frame
	void Update () {

		if (!gameMenuOpened && absoluteControlDelay > 0) {
			absoluteControlDelay--;
		}

		// Input, movement, camera and blur updates all stop during game over, while the menu is
		// open and during the post-pause delay.
		if (!_cmn.gameOver && !gameMenuOpened && absoluteControlDelay == 0) {
			// Screen-pixel position of the ship, used for relative offsets, banking and camera
			// following.
			playerPos = GetComponent<Camera>().WorldToScreenPoint(playerTransform.position);

			if (X.i.activeDialog && shootSound) {
				GetComponent<AudioSource>().Stop();
			}

			if (!intro && !_cmn.dialog && !gameMenuOpened) {



				// Touch takes precedence over the mouse; either one starts the looping gun sound
				// once per press.
				if (Input.touchCount > 0 && !_cmn.endOfRound && !X.i.activeDialog) {
					touched = true;
					touch = new Vector2 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y);
					if (!shootSound) {
						shootSound = true;
						_cmn.playSound (GetComponent<AudioSource>());
					}
				} else if (Input.GetMouseButton (0) && !_cmn.endOfRound && !X.i.activeDialog) {
					touch = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
					touched = true;
					
					if (!shootSound) {
						shootSound = true;
						_cmn.playSound (GetComponent<AudioSource>());
					}
					
				
				} else {
					// With no input, touch.x becomes the sentinel and any playing gun sound stops.
					touch = new Vector2 (_NULL, _NULL);
					if (shootSound) {
						shootSound = false;
						GetComponent<AudioSource>().Stop();

					}
				}
				
				if (touch.x != _NULL) {
					
					if (_cmn.paused) {
						absoluteControlDelay = 2;
						
					}
					// A touch anywhere below the top 5% of the screen ends the pause and closes
					// the menu.
					if (_cmn.paused && touch.y < Screen.height*0.95f) { 
						_cmn.paused = false;
						_cmn.setTimeScale(1);
						
						if (gameMenu != null) {
							gameMenu.closeWindow();
						}
					}
					
					shot ();
					
					if ( relativeControl ) {
						
						// On the first frame of a relative drag, the offset from finger to ship is
						// stored. Later frames aim at the finger plus that offset, clamped to the
						// screen; for example, ship (500,300) and first touch (400,200) give
						// offset (100,100), so dragging to (450,220) aims at (550,320).
						if (relativeX == _NULL) {
							relativeXDelta = playerPos.x - touch.x;
							relativeYDelta = playerPos.y - touch.y;
							relativeX = touch.x;
						} else {
							Vector2 point  = new Vector2( touch.x + relativeXDelta ,touch.y + relativeYDelta);
							
							if (point.x < 0)  point.x = 0;
							if (point.x > Screen.width)  point.x = Screen.width;
							
							if (point.y < 0)  point.y = 0;
							if (point.y > Screen.height)  point.y = Screen.height;
							
							// touchDelta is how far the ship lags behind the aimed point;
							// updatePlayerMove turns it into bank angle.
							touchDelta = new Vector2(playerPos.x - touch.x - relativeXDelta , playerPos.y - touch.y - relativeYDelta);
							
							castPosiotion(point);
							
							relativeX = touch.x;	
						}
					} else if (absoluteControlDelay <= 0) {
						 
						touchDelta = new Vector2(playerPos.x - touch.x , playerPos.y - touch.y);
						castPosiotion(touch);
					}
					
				} else if (touched) {
					
					if (player_gun.gameObject.activeInHierarchy ) {
						player_gun.SetActive(false);
					}
					
					if (!_cmn.endOfRound) {
						relativeX = _NULL;
						
						playerAngle = 0;
						playerYAngle = 0;
						
						if (!_cmn.paused) {
							_cmn.paused = true;
							_cmn.setTimeScale(0.1f);
							
							if (!gameMenu && !X.i.IsTutorial()) {
								gameMenu = X.createNormeraGameMenu(this);
							}

						}
					}
				}
				
				// The end of a round overrides any pause and restores full time.
				if (_cmn.endOfRound ) {
					_cmn.paused = false;
					_cmn.setTimeScale(1);
				}
			}


			// Escape closes an open menu, or else creates one if needed and shows its settings; it
			// does nothing in tutorials.
			if (Input.GetKeyDown(KeyCode.Escape) && !X.i.IsTutorial()) {
				if (gameMenuOpened) {
					gameMenu.closeGameMenu();
				} else if (!gameMenuOpened) {
					if (!gameMenu)  {
						gameMenu = X.createNormeraGameMenu(this);
						
					}
					gameMenu.showSettingsMenu();
				}
			}
			
			updatePlayerMove();

			updateCameraMove();
			updateCameraZoom();

			updateBlur();
			
		} else if (_cmn.endOfRound || _cmn.gameOver) {
			if (GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Stop();
		}
	}

	/// <summary>
	/// When the app goes to the background mid-game, the settings menu opens unless a menu is
	/// already open.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus && !gameMenuOpened && !_cmn.endOfRound  && !_cmn.gameOver) {
			if (gameMenu == null) { 
				gameMenu = X.createNormeraGameMenu(this);
			}
			gameMenu.showSettingsMenu();	
		}
	}













	/// <summary>
	/// Steps the ship on the X-Z plane toward destination, snapping onto it when one step would
	/// overshoot on either axis; the first arrival ends the intro and turns off the trail. It then
	/// sets bank from the clamped drag and eases both angles toward their targets.
	/// </summary>
	void updatePlayerMove( ) {
		Vector2 lastPos = new Vector2( playerTransform.position.x  , playerTransform.position.z );

		Vector2 curPos = new Vector2( destination.x , destination.y);

		Vector2 posDelta = new Vector2 (Mathf.Abs(playerTransform.position.x - destination.x) , Mathf.Abs(playerTransform.position.z - destination.y));

		float _speed = intro ? 80 : X.i.getCurrentSpeed();
		Vector2 move = (  -lastPos + curPos).normalized * _speed * _cmn.playerTimeScale;		
		
		// For example, with 3 units left and a step of 80, the ship lands exactly on the
		// destination instead of oscillating.
		if (Mathf.Abs(move.x) > posDelta.x || Mathf.Abs(move.y) > posDelta.y) {
			playerTransform.position =  new Vector3(destination.x ,playerTransform.position.y,destination.y);

			if (intro) {
			
				intro = false;
				_cmn.playerScript.activateTrail(false);
			}

		} else {
			
			// Rotation is cleared before Translate, which moves along the object's own axes, so
			// the step is not tilted by the bank.
			playerTransform.eulerAngles = new Vector3(0,0,0);
			
			
			playerTransform.Translate(move.x ,0,move.y);
		}
		


	
		// Bank reaches its limit at a drag of one twelfth of the screen width; on a 1200-pixel
		// screen, a 50-pixel lag gives 45 degrees, and 100 pixels or more gives the full 90.
		float screenPartW = UnityEngine.Screen.width/12f;



		if (acroLoop == 0) {
			if (touchDelta.x > screenPartW) {
				touchDelta.x = screenPartW;
			} else if (touchDelta.x < -screenPartW) {
				touchDelta.x = -screenPartW;
			}
			
			playerAngle = (90 * (touchDelta.x/screenPartW)); 

		} else {
			// A nonzero acroLoop unwinds toward zero at 600 degrees per second of player time; it
			// is cleared once the old and new values multiply to less than 90, as when it crosses
			// zero or both values are small.
			float lastAcroLoop = acroLoop;
			float speed = 600 * Time.deltaTime * _cmn.playerTimeScale;

			if (acroLoop < 0) {
				acroLoop += speed;
			} else  if (acroLoop > 0) {
				acroLoop -= speed;
			}

			if(lastAcroLoop * acroLoop < 90 ) acroLoop = 0;
		}

		// Lerping from last frame's angle at rate 10 per second smooths the bank; playerTimeScale
		// 0 freezes it.
		playerAngle = Mathf.Lerp (lastPlayerAngle, playerAngle , 10 * Time.deltaTime * _cmn.playerTimeScale);
		playerYAngle = Mathf.Lerp (lastPlayerYAngle, playerYAngle , 10* Time.deltaTime * _cmn.playerTimeScale) ;

		player.transform.eulerAngles = new Vector3(playerYAngle,0,playerAngle + acroLoop); 

		lastPlayerAngle  = playerAngle;
		lastPlayerYAngle = playerYAngle;
	}

	/// <summary>
	/// Returns the sideways camera limit, setting it to 1000 first when LEAN is off; otherwise it
	/// keeps its current value.
	/// </summary>
	public float getCameraBounds() {

		if (!LEAN)
		camera_bounds = 1000;
		
		return camera_bounds;
	}

	/// <summary>
	/// Selects, by index, which gun clip the camera's audio source plays.
	/// </summary>
	public void setPlayerAudioClip(int id) {
		GetComponent<AudioSource>().clip = playerGunSound[id];
	}

	/// <summary>
	/// Removes last frame's shake offset before following the ship and adds the new offset at the
	/// end, so shake never builds up in the camera's real position.
	/// </summary>
	void updateCameraMove() {
		
		_Transform.position = new Vector3(_Transform.position.x - shakePosition.x , _Transform.position.y - shakePosition.y,_Transform.position.z - shakePosition.z);
		if (shake > 0) {
			
			// The offset on each axis is up to ±10 × shakeScale × scaledDelta × 60, which is about
			// ±10 × shakeScale at 60 fps; shake counts down in game-time seconds.
			shakePosition = new Vector3(Random.Range(-10f,10f) * shakeScale *  _cmn.scaledDelta * 60 ,Random.Range(-10f,10f) * shakeScale *  _cmn.scaledDelta * 60 ,Random.Range(-10f,10f) * shakeScale * _cmn.scaledDelta * 60 );
			shake -= Time.deltaTime * _cmn.gameTimeScale;
			
		} else {
			shakePosition = new Vector3(0,0,0);
		}
		
		if (LEAN) {
			
			screenPos = playerPos;
			
			float speedScale = 1;
			// Following slows as the camera nears its bound on the ship's side; for example, at x
			// 1500 with bounds 3000, it moves at half rate.
			if ((screenPos.x < screen_1_3 && _Transform.position.x < 0) || (screenPos.x > screen_2_3 && _Transform.position.x > 0)) {
				speedScale = 1 - ( Mathf.Abs(_Transform.position.x ) / camera_bounds );
			}
			
			float x   = Mathf.Lerp( _Transform.position.x , playerTransform.position.x, 4 * Time.deltaTime * speedScale );
			
			// The camera moves only while it is still inside the bound on the ship's side; the
			// clamp below pins any overshoot to the bound.
			if (screenPos.x < screen_1_3) {
				if (_Transform.position.x > -camera_bounds) {
					_Transform.position = new Vector3(x,cameraYpos,_Transform.position.z);
				}
			} else if (screenPos.x > screen_2_3) {
				if (_Transform.position.x < camera_bounds) {
					_Transform.position = new Vector3(x,cameraYpos,_Transform.position.z);
				}
			}
			
			
			
			//margin
			if (_Transform.position.x <  -camera_bounds) {
				_Transform.position = new Vector3(-camera_bounds, cameraYpos , _Transform.position.z);
			} else if (_Transform.position.x >  camera_bounds) {
				_Transform.position = new Vector3(camera_bounds, cameraYpos, _Transform.position.z);
			}
			
			float shipAngle = _Transform.position.x / camera_bounds * 10;
			lastAngle = shipAngle;
			
		} else {
			screenPos = playerPos;
			float speedScale = 1;
			if ((screenPos.x < screen_1_3 && _Transform.position.x < 0) || (screenPos.x > screen_2_3 && _Transform.position.x > 0)) {
				speedScale  = 1 - (  Mathf.Abs(_Transform.position.x ) / camera_bounds);
			}
			
			
			// This mode follows at rate 1 per second, against 4 with LEAN.
			float x   = Mathf.Lerp( _Transform.position.x , playerTransform.position.x , 1 * Time.deltaTime * speedScale);
			
			
			
			if (screenPos.x < screen_1_3) {
				if (_Transform.position.x > -camera_bounds) {
					_Transform.position = new Vector3(x,cameraYpos,_Transform.position.z);
				}
			} else if (screenPos.x > screen_2_3) {
				if (_Transform.position.x < camera_bounds) {
					_Transform.position = new Vector3(x,cameraYpos,_Transform.position.z);
				}
			}
			
			if (_Transform.position.x <  -camera_bounds) {
				_Transform.position = new Vector3(-camera_bounds,cameraYpos ,_Transform.position.z);	
			} else if (_Transform.position.x >  camera_bounds) {
				_Transform.position = new Vector3(camera_bounds, cameraYpos,_Transform.position.z);
			}
			
		}
		

		_Transform.position = new Vector3(_Transform.position.x + shakePosition.x , _Transform.position.y + shakePosition.y,_Transform.position.z  + shakePosition.z);
	}

	/// <summary>
	/// Eases the field of view toward fieldOfWiev at zoomSpeed in game time, and snaps to it once
	/// within 0.05 degrees so the lerp finishes.
	/// </summary>
	void updateCameraZoom() {

		if ( GetComponent<Camera>().fieldOfView != fieldOfWiev) {

			GetComponent<Camera>().fieldOfView =  Mathf.Lerp(GetComponent<Camera>().fieldOfView, fieldOfWiev, Time.deltaTime * _cmn.gameTimeScale  * zoomSpeed);
		
			if (Mathf.Abs(GetComponent<Camera>().fieldOfView - fieldOfWiev) < 0.05f) {
				GetComponent<Camera>().fieldOfView = fieldOfWiev;
			}
		}
	}



	float randomEnemyDelay = 0;
	GameObject lookAt;
	float playerAngle = 0;
	float lastPlayerAngle = 0;
	float lastPlayerYAngle = 0;


	float playerYAngle = 0;


	float acroLoop = 0;
	float rollChance = 0;

	float lastAngle = 0;
	Vector3 screenPos;

	bool randomGenerate = false;
	float randomGenerateInterval = 0f;

	float blurDuration 	= 0;
	float blurAmount	= 0;

	/// <summary>
	/// Enables the blur for _duration seconds of player time; updateBlur turns it off when that
	/// time runs out.
	/// </summary>
	public void shockBlur(float _duration) {

		blurDuration = _duration;
		blurAmount = blurDuration / 2;
		motionBlur.enabled = true;
	}

	bool wasMusicOn ;



	void updateBlur() {

		if (blurDuration > 0 ) {
			blurDuration -= Time.deltaTime * _cmn.playerTimeScale;


			if (blurDuration <= 0) {
				motionBlur.enabled = false;
			}
		}
	}

	public void setRandomGenerte(bool _generate, float _interval) {
		randomGenerate = _generate;
		randomGenerateInterval = _interval;
	}


	/// <summary>
	/// Replaces any shake in progress with a new duration and scale.
	/// </summary>
	public void shakeCam (float _time,float _scale){
		shake = _time;
		shakeScale = _scale;
	}

	public void EnableMotionBlur(bool _val) {
		motionBlur.enabled = _val;
	}


	/// <summary>
	/// Every 0.1 seconds, picks a pitch between 1.0 and 1.15 for the camera's audio source, varying
	/// the looping gun sound; the loop never exits.
	/// </summary>
	IEnumerator GunPitchRandomizer() {
		AudioSource source = GetComponent<AudioSource>();
		
		while(true) {
			
			if (source) {
				source.pitch = Random.Range(1.0f,1.15f);
			}
			yield return new WaitForSeconds(0.1f);
		}
		
	}
}
