/*
 * Drives the hangar menu camera and the switch between the hangar and the shop. Each frame, Update
 * first removes the shake offset from the previous frame. It then runs the UI fade, picks a new
 * shake, checks keys and the automatic ship animation, reads the pointer into touchPos, and orbits
 * or coasts the rig. Last, it adds the shake back, so the shake never builds up in the rig's real
 * position. handleTouch must run before rotateCamera, because it sets touchPos and rotate for that
 * frame. The static shopActive flag is shared by every instance and read through isShopActive;
 * changeToShop and changeToHangar flip it and swap the camera culling masks.
 */
using UnityEngine;
using System.Collections;
using System;

public class menuMainScript_bak : MonoBehaviour
{
	public GameObject hangar;
	public GameObject randomShip;
	public Camera environmentCamera;
	public LayerMask layerAll;
	public LayerMask layerExclPlayer;
	public Camera playerCamera;
	public LayerMask layerPlayer;
	public Transform targetLookAt;
	/// <summary>
	/// -999 means there is no previous pointer sample, so rotateCamera skips the delta on the first
	/// frame of a drag instead of jumping from an old position.
	/// </summary>
	private float lastX = -999;
	private float lastY = -999;
	public bool startUI = false;
	private float showUI = 0;
	private bool animate = true;
	/// <summary>
	/// showUI rises by UIshowingDelay per second, so a fade always takes about one second whatever
	/// this value is.
	/// </summary>
	private float UIshowingDelay = 100;

	private static bool shopActive = false;
	public int equip_offset = 0;

	private GameObject shop_camera_pivot;

	private bool rotate = false;
	/// <summary>
	/// Running average of the horizontal drag in degrees per frame. After release it keeps the rig
	/// turning, and handleTouch decays it toward zero.
	/// </summary>
	private float avarageSpeed = 0;
	private float touchDuration = 0;
	private float releaseDuration = 0;
	private Vector3 cameraShake;
	private float animationDelay = 0;
	private Vector2 touchPos;
	
	private ShopScript shopScript;
	private GameObject shopParentObject;
	private GameObject mainMenuParentObject;
	public bool changeCameraToShop = false;
	public LayerMask uiLodkaRotatingArea;
	public tk2dCamera tk2dMainShopCamera;
	/// <summary>
	/// Accumulated vertical translation of the rig, which rotateCamera keeps below 80 in magnitude.
	/// </summary>
	private float yDiff = 0;
	private float zoom = 0;
	private float baseFoW;
	public LayerMask layermask;
	private float shakeIntensity = 0;
	
	private float backupPlayerCameraFOW;
	private bool hideEquip = false;
	
	void Start()
	{
	}
	
	void Awake()
	{
		shop_camera_pivot = GameObject.Find("cam_obj_shop");
		
		// Starting at -1 means the first animateShip call flips the speed to +1, so the ship
		// animation first plays forward.
		hangar.GetComponent<Animation>()["hangar_animation"].speed = -1;
		
		mainMenuParentObject = GameObject.Find("UI_MainMenu");
		
		cameraShake = new Vector3(0, 0, 0);
		
		baseFoW = environmentCamera.fieldOfView;
		
		shopParentObject = Instantiate(Resources.Load("prefabs/shop/UI_Shop"), new Vector3(0, 0, -100), Quaternion.identity) as GameObject;

		Destroy (shopParentObject);
	}
	
	void Update()
	{
		transform.Translate(-cameraShake);
		UIEffect();
		shakeCamera();
		UpdateChangeCamera();
		shipAnimation();
		handleTouch();
		rotateCamera();
		transform.Translate(cameraShake);
	}
	
	private void UpdateChangeCamera()
	{
		if (changeCameraToShop) {
		}
	}
	
	private void shipAnimation()
	{
		if(animate)
		{
			animationDelay += Time.deltaTime;
			// The ship animation starts by itself once, two seconds after load; animate is then
			// cleared so this never repeats.
			if(animationDelay >= 2f)
			{
				animateShip();
				animationDelay = 0;
				animate = false;
			}
		}
		if(Input.GetKeyDown("space") && !shopActive)
		{
			animateShip();
		}
		else if (Input.GetKeyDown(KeyCode.Escape) && !playerCamera.GetComponent<Animation>().isPlaying) 
		{
			if (!shopActive)
				changeToShop ();
			else
				changeToHangar ();


		}
	}
	
	private void shakeCamera()
	{
		// The intensity is never lowered here; with intensity 0, the last offset is kept
		// unchanged.
		if(shakeIntensity > 0)
		{
			cameraShake.x = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
			cameraShake.y = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
			cameraShake.z = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
		}
	}
	
	private void startGameScene(tk2dUIItem item)
	{
		hangar.GetComponent<hangarScript>().loadScene("gameScene");
	}
	
	private void rotateCamera()
	{
		if(rotate)
		{
			// Presses below 0.046 × X.i.HEIGHT are ignored, and lastX keeps its old value.
			if(touchPos.y < (X.i.HEIGHT * 0.046f))
			{
				return;
			} else
			{
				if(lastX != -999)
				{
					// A drag across the full X.i.WIDTH turns the rig 180 degrees. Vertical drags
					// are scaled twice as hard: a drag of half of X.i.HEIGHT gives y = 180.
					float x = ((lastX - touchPos.x) / X.i.WIDTH)*180;
					float y = ((lastY - touchPos.y) / X.i.HEIGHT)*180*2;
					zoom += y;
					// On a frame where the clamp applies, the field of view is left unchanged.
					if(zoom > 80)
					{
						zoom = 80;
					} else if(zoom < -80)
					{
						zoom = -80;
					} else
					{
						if(!shopActive)
						{
							// The field of view narrows quadratically with zoom in either
							// direction: zoom 18 gives (10²)/100 = 1 degree less, and zoom 80
							// gives about 19.75 less.
							float forOne = (Mathf.Pow(zoom / 1.8f, 2) / 100) * -1;
							environmentCamera.fieldOfView = baseFoW + forOne;
						}
					}

					if(!shopActive)
					{
						// A step that would take the offset to 80 or beyond is dropped entirely
						// rather than clamped.
						if(Mathf.Abs(yDiff + y) < 80)
						{
							yDiff += y;
							transform.Translate(0, y, 0);
						}
					}
					
					transform.Rotate(0, -x, 0);
					if(!shopActive)
					{
						// Eases the environment camera toward targetLookAt at rate 5 per second,
						// so it keeps facing the target while the rig moves.
						Quaternion lookRotation = Quaternion.LookRotation(targetLookAt.transform.position - environmentCamera.transform.position);
						environmentCamera.transform.rotation = Quaternion.Slerp(environmentCamera.transform.rotation, lookRotation, 5 * Time.deltaTime);
					}
					
					// Moves halfway toward the latest delta: starting from 0, drags of 4 and 4
					// give 2, then 3.
					avarageSpeed = (avarageSpeed + x)/2f;
				} else
				{
					// The first frame of a drag resets the coasting speed.
					avarageSpeed = 0;
				}
				lastX = touchPos.x;
				lastY = touchPos.y;
			}
		}else
		{
			// With no press, lastX is reset so the next drag starts fresh, and the rig keeps
			// turning at half the average speed.
			lastX = -999;
			transform.Rotate(0, 0.5f * -avarageSpeed, 0);
		}
	}
	
	private void UIEffect()
	{
		if(!shopActive)
		{
			if(startUI)
			{
				Color newColor;
				if(showUI < UIshowingDelay)
				{
					// At 30 fps with the default 100, showUI grows by about 3.3 per frame.
					showUI += Time.deltaTime * UIshowingDelay;
					newColor = new Color(showUI / UIshowingDelay, showUI / UIshowingDelay, showUI / UIshowingDelay, showUI / UIshowingDelay);
				}
				else
				{
					newColor = new Color(1, 1, 1, 1);
					startUI = false;
				}
			}else
			{
				// A new fade starts only once the pointer has been released for more than one
				// second; castTouch resets releaseDuration on every pressed frame.
				if(touchDuration > 1 || !(releaseDuration > 1))
				{
					//do nothing
				}else
				{
					showUI = 0;
					startUI = true;
				}
			}
		}

		UpdateHideEquip ();
	}

	private void UpdateHideEquip()
	{
		if (hideEquip) {
			hideEquip = false;
		}
	}
	
	public static bool isShopActive()
	{
		return shopActive;
	}
	
	/// <summary>
	/// Returns true when the ray from the tk2d shop camera misses the uiLodkaRotatingArea layers
	/// within 20000 units, so false means the point is over the rotating area.
	/// </summary>
	private bool isHitInUI(Vector2 touchPos)
	{
		Ray ray = tk2dMainShopCamera.GetComponent<Camera>().ScreenPointToRay(touchPos);
		RaycastHit hitInfo;
		bool returnVal = (!Physics.Raycast(ray, out hitInfo, 20000, uiLodkaRotatingArea.value));
		
		return returnVal;
	}
	
	private void handleTouch()
	{
		// touchPos is zero on frames with no press, and rotate is false on those frames.
		touchPos = new Vector2(0, 0);
		if(Input.touchCount > 0)
		{
			// In the hangar, every press drives the rig. In the shop, only presses over the
			// rotating area do, and they also clear changeCameraToShop.
			if((!isHitInUI(Input.GetTouch(0).position)) || (!shopActive))
			{
				if(shopActive)
				{
					touchPos = Input.GetTouch(0).position; //screen to Camera 
					rotate = true;
					castTouch();
					changeCameraToShop = false;
				}else
				{
					touchPos = Input.GetTouch(0).position; //screen to Camera 
					rotate = true;
					castTouch();
				}
			}
			
		}else if(Input.GetMouseButton(0))
		{
			if((!isHitInUI(Input.mousePosition)) || (!shopActive))
			{
				if(shopActive)
				{
					touchPos = Input.mousePosition; //screen to Camera 
					rotate = true;
					castTouch();
					changeCameraToShop = false;
				}else
				{
					touchPos = Input.mousePosition; //screen to Camera 
					rotate = true;
					castTouch();
				}
			}
			
		}else
		{
			touchDuration = 0;
			releaseDuration += Time.deltaTime;
			rotate = false;
			
			if(avarageSpeed > 0)
			{
				// Decays the coasting speed toward zero by a fraction of about 5×deltaTime each
				// frame.
				avarageSpeed = Mathf.Lerp(avarageSpeed, 0, 5*Time.deltaTime);
			}else if(avarageSpeed < 0)
			{
				avarageSpeed = Mathf.Lerp(avarageSpeed, 0, 5*Time.deltaTime);
			}
		}
	}
	
	/// <summary>
	/// Runs on every pressed frame. While no hangar clip is playing, a ray hit on layermask toggles
	/// the door, so a held press toggles it again each time the door clip ends.
	/// </summary>
	private void castTouch()
	{
		releaseDuration = 0;
		if(!hangar.GetComponent<Animation>().isPlaying)
		{
			touchDuration += Time.deltaTime;
			Ray ray = Camera.main.ScreenPointToRay(touchPos);
			RaycastHit hitInfo;
			if(Physics.Raycast(ray, out hitInfo, 20000, layermask.value))
			{
				// Flipping the sign alternates opening and closing. When the speed is -1, the clip
				// time moves to its end so reverse playback starts from the last frame.
				hangar.GetComponent<Animation>()["hangar_door"].speed *= -1;
				hangar.GetComponent<Animation>().Play("hangar_door");
				if(hangar.GetComponent<Animation>()["hangar_door"].speed == -1)
				{
					hangar.GetComponent<Animation>()["hangar_door"].time = hangar.GetComponent<Animation>()["hangar_door"].length;
				}
			}
		}
	}
	
	private void animateShip()
	{
		// The direction flips even while the clip is playing; in that case the running clip
		// reverses in place instead of restarting.
		hangar.GetComponent<Animation>()["hangar_animation"].speed *= -1;
		
		if(!hangar.GetComponent<Animation>().isPlaying)
		{
			hangar.GetComponent<Animation>().Play("hangar_animation");
			if(hangar.GetComponent<Animation>()["hangar_animation"].speed == -1)
			{
				hangar.GetComponent<Animation>()["hangar_animation"].time = hangar.GetComponent<Animation>()["hangar_animation"].length;
			}
		}
	}
	
	public void shake(float _intensity)
	{
		shakeIntensity = _intensity;
	}
	
	private void changeToHangar()
	{
		// Hide is called before the coroutine, so the coroutine waits for the shop's hide
		// animation; a second call while it plays does nothing.
		if (shopScript.animationIsPlaying()) return;
		shopScript.Hide();
		StartCoroutine("doChangeToHangar");
	}
	
	private IEnumerator doChangeToHangar()
	{
		// Polls every 0.1 s. shopActive stays true until the cameras are restored and the shop
		// instance is destroyed.
		while (shopParentObject.GetComponent<Animation>().isPlaying) {
			yield return new WaitForSeconds(0.1f);
		}
		playerCamera.fieldOfView = backupPlayerCameraFOW;
		playerCamera.gameObject.SetActive(false);
		environmentCamera.cullingMask = layerAll.value;
		mainMenuParentObject.SetActive(true);
		
		shopParentObject.SetActive(false);
		
		environmentCamera.gameObject.SetActive(true);
		shopActive = false;
		changeCameraToShop = false;
		Destroy (shopParentObject);
	}
	private void changeToShop()
	{
		// Snaps the ship animation to its last frame, so the shop shows the ship in its final
		// pose.
		if(hangar.GetComponent<Animation>()["hangar_animation"].time < hangar.GetComponent<Animation>()["hangar_animation"].length)
		{
			hangar.GetComponent<Animation>()["hangar_animation"].time = hangar.GetComponent<Animation>()["hangar_animation"].length;
		}
		
		mainMenuParentObject.SetActive(false);

		shopParentObject = Instantiate(Resources.Load("prefabs/shop/UI_Shop"), new Vector3(0, 0, -100), Quaternion.identity) as GameObject;

		shopScript = shopParentObject.GetComponent<ShopScript>();

		// Sends the shop's back-button messages to this object.
		shopParentObject.transform.FindChild("btn_back").GetComponent<tk2dUIItem>().sendMessageTarget = gameObject;

		shopScript.Show();
		
		// The field of view is saved before being forced to 59, so doChangeToHangar can restore
		// it.
		backupPlayerCameraFOW = playerCamera.fieldOfView;
		HideEquip();
		shopActive = true;
		changeCameraToShop = true;
		// The player camera then draws only layerPlayer and the environment camera the rest, so
		// the ship gets its own camera, whose viewport is shifted down to y -0.65.
		playerCamera.cullingMask = layerPlayer.value;
		playerCamera.gameObject.SetActive(true);
		environmentCamera.cullingMask = layerExclPlayer.value;
		playerCamera.fieldOfView = 59;
		playerCamera.rect = new Rect (playerCamera.rect.x, -0.65f, playerCamera.rect.width, playerCamera.rect.height);
	}
	
	private void toggleHangarShop()
	{
		if(!shopActive)
		{
			changeToShop();
		}else
		{
			changeToHangar();
		}
	}
	
	private void SwitchCameras()
	{
		playerCamera.gameObject.SetActive(false);
		environmentCamera.cullingMask = layerAll.value;
	}
	
	public void HideEquip()
	{
		hideEquip = true;
	}
}
