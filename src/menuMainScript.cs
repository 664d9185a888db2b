/*
 * Runs the main-menu hangar scene. The player drags with touch or mouse to orbit a camera around a
 * look-at target, and the camera keeps some inertia after release. The code also switches between
 * the hangar menu and a shop UI loaded from a prefab, and it opens text, list and settings windows
 * and shows an ad button. Update calls its steps in a fixed order each frame: undo last frame's
 * shake offset, then UI fade, new shake, touch handling and camera rotation, then reapply the
 * shake and ease toward the look-at target. handleTouch and rotateCamera share the rotate flag and
 * the camRotation and camPosition values. changeToShop and doChangeToHangar mirror each other:
 * they swap culling masks, field of view, clamping and which UI root is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class menuMainScript : MonoBehaviour, GameMenuDelegate, TextWindow.TextWindowDelegate
{
	/// <summary>
	/// Per-frame Euler-angle change applied while nothing is held. It is set to 1.2 times the
	/// drag's moving average, and after release it decays toward zero at a rate of 4 × deltaTime.
	/// </summary>
	private Vector3 averageSpeed = Vector3.zero;

	[HideInInspector]
	public const float camPosBaseMinLimit = 3182.316f;

	[HideInInspector]
	public const float camPosBaseMaxLimit = 3187.035f;

	private float lastX = -999f;

	private float lastY = -999f;

	public GameObject hangar;

	public GameObject randomShip;

	public GameObject showAddBtn;

	public GameObject boxesToHide;

	public BoxCollider boxesToHideCollider;

	public Camera environmentCamera;

	public LayerMask layerAll;

	public LayerMask layerExclPlayer;

	public Camera playerCamera;

	public LayerMask layerPlayer;

	public Transform targetLookAt;

	public enum Direction
	{
		LEFT,
		RIGHT
	}

	/// <summary>
	/// True until the hangar animation is started once, two seconds after the scene begins.
	/// </summary>
	private bool animate = true;

	public bool startUI;

	/// <summary>
	/// Fade progress counter. With UIshowingDelay at 100 it grows by 100 × deltaTime, so a full
	/// fade takes about one second. At 60 fps each frame adds about 1.67.
	/// </summary>
	private float showUI;

	private float UIshowingDelay = 100f;

	/// <summary>
	/// Static, so other code can read the mode through isShopActive without a reference to this
	/// instance.
	/// </summary>
	private static bool shopActive = false;

	public int equip_offset;

	private GameObject shop_camera_pivot;

	private float xSpeed = 250f;

	private float ySpeed = 120f;

	private float distance = 10f;

	/// <summary>
	/// Orbit position computed from the drag or from inertia, which rotateCamera then applies.
	/// </summary>
	private Vector3 camPosition = new Vector3(8.143406f, 3186.068f, -77.21016f);

	/// <summary>
	/// Pitch range in degrees, applied through ClampAngle only while clampPlayerCamera is true.
	/// </summary>
	public float camAngleMinLimit = 4.8f;

	public float camAngleMaxLimit = 30.12f;

	private bool rotate;

	/// <summary>
	/// Blends 15% of the previous frame's delta with 85% of the current one, with axes swapped: x
	/// takes the negated vertical delta (pitch) and y the horizontal delta (yaw). Example: previous
	/// dy 2 and current dy 4 give x = -(0.3 + 3.4) = -3.7.
	/// </summary>
	private Vector3 camAngularVelocityMovingAverage = Vector3.zero;

	private Vector3 lastAngularVelocity = Vector3.zero;

	/// <summary>
	/// Time the current press has lasted. It is reset to zero on release and only grows in
	/// castTouch while the hangar animation is idle.
	/// </summary>
	private float touchDuration;

	/// <summary>
	/// Time since the last press. castTouch zeroes it, and UIEffect restarts the fade once it
	/// passes one second.
	/// </summary>
	private float releaseDuration;

	private Vector3 cameraShake;

	private float animationDelay;

	private Vector2 touchPos;

	[HideInInspector]
	public ShopScript shopScript;

	[HideInInspector]
	public float camPosMinLimit = camPosBaseMinLimit;

	[HideInInspector]
	public float camPosMaxLimit = camPosBaseMaxLimit;

	/// <summary>
	/// True in the hangar and false in the shop. It gates both the pitch clamp and the Y clamp.
	/// </summary>
	private bool clampPlayerCamera = true;

	/// <summary>
	/// Lets windowClosed chain the second story window after the first one.
	/// </summary>
	private bool congratulations_1_showed;

	public tk2dTextMesh playButtonTxt;

	public tk2dTextMesh shopButtonTxt;

	public tk2dTextMesh debugLevelLabel;

	public tk2dSpriteCollectionData tutorialSpritesData;

	private bool gameStarted;

	[HideInInspector]
	public GameObject shopParentObject;

	private GameObject mainMenuParentObject;

	/// <summary>
	/// Makes the first touch frame use a zero delta, so the axis jump from the previous finger
	/// position does not spin the camera. It is set again when the touch ends or is canceled.
	/// </summary>
	private bool skipTouch = true;

	private float yDiff;

	private float zoom;

	private float baseFoW;

	private float dTouchX;

	private float dTouchY;

	private Quaternion camRotation;

	private Quaternion camLookRotation = Quaternion.identity;

	public float camTransformPositionMinY;

	public float camTransformPositionMaxY;

	private bool camChangingTargetLookAt;

	/// <summary>
	/// While this is non-null, updateChangingTargetLookAt aims at it and zooms toward 18 degrees of
	/// field of view.
	/// </summary>
	private Transform camChangingToTransform;

	public bool changeCameraToShop;

	public LayerMask layermask;

	public LayerMask uiLodkaRotatingArea;

	public tk2dCamera tk2dMainShopCamera;

	/// <summary>
	/// Original look-at target, restored when the zoom target is cleared.
	/// </summary>
	private Transform baseCamObjTargetLookAtTransform;

	/// <summary>
	/// basePlayerCamFoV is captured in Awake. currentPlayerCamFoV is the lerp target: 50 in the
	/// shop and the base value in the hangar.
	/// </summary>
	private float basePlayerCamFoV;

	private float currentPlayerCamFoV;

	private float shakeIntensity;

	/// <summary>
	/// Player camera field of view saved on entering the shop and restored on leaving.
	/// </summary>
	private float backupPlayerCameraFOV;

	/// <summary>
	/// Set by HideEquip and cleared on the next frame by UpdateHideEquip.
	/// </summary>
	private bool hideEquip;

	/// <summary>
	/// Start runs after Awake, so the Euler angles read here already reflect the rotation Awake
	/// assigns.
	/// </summary>
	private void Start()
	{
		dTouchX = base.transform.eulerAngles.x;
		dTouchY = base.transform.eulerAngles.y;
		// At level 20 the first congratulation window is shown with this object as its delegate,
		// so closing it calls windowClosed.
		if (X.i.Level == 20)
		{
			TextWindow textWindow = showSimpleTextWindow(LocalizationManager.i.GetText(LString.STORY_GRATULATION_1), LocalizationManager.i.GetText(LString.CONTINUE));
			textWindow.setDelegate(this);
			congratulations_1_showed = true;
		}
	}

	private void Awake()
	{
		X.i.RequestInterstitial();
		Time.timeScale = 1f;
		shop_camera_pivot = GameObject.Find("cam_obj_shop");
		// Starting at -1 means the first speed flip in animateShip makes it +1, so the first play
		// runs forward.
		hangar.GetComponent<Animation>()["hangar_animation"].speed = -1f;
		mainMenuParentObject = GameObject.Find("UI_MainMenu");
		ShopScript.createCoinsGO(mainMenuParentObject.transform.FindChild("credits").gameObject, false);
		cameraShake = new Vector3(0f, 0f, 0f);
		baseFoW = environmentCamera.fieldOfView;
		baseCamObjTargetLookAtTransform = targetLookAt;
		basePlayerCamFoV = playerCamera.fieldOfView;
		currentPlayerCamFoV = basePlayerCamFoV;
		shopParentObject = Instantiate(Resources.Load("prefabs/shop/UI_Shop"), new Vector3(0f, 0f, -100f), Quaternion.identity) as GameObject;
		UnityEngine.Object.Destroy(shopParentObject);
		base.transform.rotation = new Quaternion(-0.2f, 0.5f, -0.1f, -0.8f);
		base.transform.position = new Vector3(8.5f, 3185.8f, -76.6f);
		camAngularVelocityMovingAverage = Vector3.zero;
		lastAngularVelocity = Vector3.zero;
		debugRefreshLevelLabel();
		playButtonTxt.text = LocalizationManager.i.GetText(LString.PLAY);
		shopButtonTxt.text = LocalizationManager.i.GetText(LString.SHOP);
		Settings.isVisible = false;
		ResultScreen.isVisible = false;
		// doChangeToShop waits one frame before switching.
		if (X.i.enterShopAtStart)
		{
			StartCoroutine(doChangeToShop());
		}
	}

	/// <summary>
	/// congratulations_1_showed stays true, but the second window is not given this object as its
	/// delegate here, so the chain stops after two windows.
	/// </summary>
	void TextWindow.TextWindowDelegate.windowClosed()
	{
		if (congratulations_1_showed)
		{
			showSimpleTextWindow(LocalizationManager.i.GetText(LString.STORY_GRATULATION_2), LocalizationManager.i.GetText(LString.CONTINUE));
		}
	}

	public void debugIncreaseLevel()
	{
		X.i.Level++;
		debugRefreshLevelLabel();
	}

	public void debugDecreaseLevel()
	{
		X.i.Level--;
		debugRefreshLevelLabel();
	}

	public void debugRefreshLevelLabel()
	{
	}

	public static void createTextWindow(Transform theParent, Vector3 position, Vector2 theSize, string theText, string backButtonText)
	{
		GameObject windowObject = Instantiate(Resources.Load("prefabs/ui/TextWindow"), position, Quaternion.identity) as GameObject;
		windowObject.transform.parent = theParent;
		TextWindow textWindow = windowObject.transform.FindChild("ScrollableArea_Vertical").GetComponent<TextWindow>();
		textWindow.setWindowSize(theSize);
		textWindow.initData(theText, backButtonText, false);
	}

	/// <summary>
	/// Centers the window by dividing both screen dimensions by ratioW, at z -500. The window is
	/// returned so the caller can attach a delegate.
	/// </summary>
	public TextWindow showSimpleTextWindow(string txt, string buttonTxt)
	{
		GameObject windowObject = Instantiate(Resources.Load("prefabs/ui/TextWindow"), new Vector3(Screen.width * 0.5f / X.i.ratioW, Screen.height * 0.5f / X.i.ratioW, -500f), Quaternion.identity) as GameObject;
		TextWindow textWindow = windowObject.transform.FindChild("ScrollableArea_Vertical").GetComponent<TextWindow>();
		textWindow.initData(txt, buttonTxt, true);
		return textWindow;
	}

	public static void createListWindow(Transform theParent, Vector3 position, Vector2 theSize, List<ListDrawable> _items, string backButtonText)
	{
		GameObject windowObject = Instantiate(Resources.Load("prefabs/ui/ListWindow"), position, Quaternion.identity) as GameObject;
		windowObject.transform.parent = theParent;
		ListWindow listWindow = windowObject.transform.FindChild("ScrollableArea_Vertical").GetComponent<ListWindow>();
		listWindow.setWindowSize(theSize);
		listWindow.initData(_items, backButtonText, false);
	}

	public void showSettings()
	{
		X.playSound(hangarScript.instance.clipButtonClick, 1f);
		// Placed at screen center at z -150, the same depth the instructions list uses.
		GameObject windowObject = Instantiate(Resources.Load("prefabs/ui/Settings_window"), new Vector3(Screen.width * 0.5f / X.i.ratioW, Screen.height * 0.5f / X.i.ratioW, -150f), Quaternion.identity) as GameObject;
		windowObject.GetComponent<Settings>().showMenuButtons();
		windowObject.GetComponent<Settings>().isInGameMenu = false;
	}

	/// <summary>
	/// Builds a scrolling list of text entries, each followed by a tutorial image. Image sizes are
	/// source pixel sizes scaled by 0.66, so 171 becomes about 112.9. The window covers 80% of the
	/// screen width and 70% of the height.
	/// </summary>
	private void showInstructions()
	{
		GoogleAnalyticsTracking.i.trackInstructions();
		X.playSound(hangarScript.instance.clipButtonClick, 1f);
		List<ListDrawable> list = new List<ListDrawable>();
		float theScale = 0.66f;
		float offsetY = 40f;
		ListDrawableText versionText = new ListDrawableText("^CFFD01FFF Dead Orbit ^C70B4FFFF v. " + Application.version);
		versionText.resetColor();
		versionText.setYOffset(30f);
		list.Add(versionText);
		ListDrawableText instructions5Text = new ListDrawableText(LocalizationManager.i.GetText(LString.INSTRUCTIONS_5));
		instructions5Text.setYOffset(20f);
		list.Add(instructions5Text);
		ListDrawableImage tutorialOvladanieImage = new ListDrawableImage(tutorialSpritesData, "tutorial_ovladanie", new Vector2(171f * theScale, 171f * theScale));
		tutorialOvladanieImage.setYOffset(offsetY + 20f);
		list.Add(tutorialOvladanieImage);
		ListDrawableText instructions1Text = new ListDrawableText(LocalizationManager.i.GetText(LString.INSTRUCTIONS_1));
		instructions1Text.setYOffset(20f);
		list.Add(instructions1Text);
		ListDrawableImage tutorialLodkyImage = new ListDrawableImage(tutorialSpritesData, "tutorial_lodky", new Vector2(615f * theScale, 225f * theScale));
		tutorialLodkyImage.setYOffset(offsetY);
		list.Add(tutorialLodkyImage);
		ListDrawableText instructions2Text = new ListDrawableText(LocalizationManager.i.GetText(LString.INSTRUCTIONS_2));
		instructions2Text.setYOffset(20f);
		list.Add(instructions2Text);
		ListDrawableImage tutorialKojunkyImage = new ListDrawableImage(tutorialSpritesData, "tutorial_kojunky", new Vector2(593f * theScale, 171f * theScale));
		tutorialKojunkyImage.setYOffset(offsetY);
		list.Add(tutorialKojunkyImage);
		ListDrawableText instructions3Text = new ListDrawableText(LocalizationManager.i.GetText(LString.INSTRUCTIONS_3));
		instructions3Text.setYOffset(20f);
		list.Add(instructions3Text);
		ListDrawableImage tutorialZbraneImage = new ListDrawableImage(tutorialSpritesData, "tutorial_zbrane", new Vector2(591f * theScale, 209f * theScale));
		tutorialZbraneImage.setYOffset(offsetY);
		list.Add(tutorialZbraneImage);
		ListDrawableText instructions4Text = new ListDrawableText(LocalizationManager.i.GetText(LString.INSTRUCTIONS_4));
		instructions4Text.setYOffset(20f);
		list.Add(instructions4Text);
		ListDrawableImage tutorialHealthImage = new ListDrawableImage(tutorialSpritesData, "tutorial_health", new Vector2(146f * theScale, 148f * theScale));
		tutorialHealthImage.setYOffset(offsetY);
		list.Add(tutorialHealthImage);
		createListWindow(base.transform.parent, new Vector3(Screen.width * 0.5f / X.i.ratioW, Screen.height * 0.5f / X.i.ratioW, -150f), new Vector2(Screen.width * 0.8f / X.i.ratioW, Screen.height * 0.7f / X.i.ratioW), list, LocalizationManager.i.GetText(LString.BACK));
	}

	public void test()
	{
	}

	private void Update()
	{
		if (!shopActive)
		{
			// The ad button appears once an ad is ready and none has been shown, and it disappears
			// after ShowInterstitialAdd sets addShown.
			if (!X.addShown && !showAddBtn.activeInHierarchy && Advertisement.IsReady(X.i.staticAdID))
			{
				showAddBtn.SetActive(true);
			}
			else if (showAddBtn.activeInHierarchy && X.addShown)
			{
				showAddBtn.SetActive(false);
			}
		}
		// Removes last frame's shake offset before any movement, and the new offset is added back
		// after rotateCamera.
		base.gameObject.transform.Translate(-cameraShake);
		UIEffect();
		shakeCamera();
		UpdateChangeCamera();
		shipAnimation();
		handleTouch();
		rotateCamera();
		base.gameObject.transform.Translate(cameraShake);
		updateChangingTargetLookAt();
		// Escape quits only in the hangar with no window open. In the shop, shipAnimation handles
		// Escape instead.
		if (!WindowsManager.isAnyWindowVisible())
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !shopActive)
			{
				Application.Quit();
			}
		}
	}

	private void UpdateChangeCamera()
	{
	}

	/// <summary>
	/// After a two-second delay it starts the hangar animation once. From then on, Escape in the
	/// shop returns to the hangar unless the player camera's animation is playing.
	/// </summary>
	private void shipAnimation()
	{
		if (animate)
		{
			animationDelay += Time.deltaTime;
			if (animationDelay >= 2f)
			{
				animateShip();
				animationDelay = 0f;
				animate = false;
			}
		}
		else if (Input.GetKeyDown(KeyCode.Escape) && !playerCamera.GetComponent<Animation>().isPlaying && shopActive)
		{
			changeToHangar();
		}
	}

	private void shakeCamera()
	{
		// Each axis gets a random offset in [-intensity, intensity]. At zero intensity cameraShake
		// keeps its previous value.
		if (shakeIntensity > 0f)
		{
			cameraShake.x = UnityEngine.Random.Range(0f - shakeIntensity, shakeIntensity);
			cameraShake.y = UnityEngine.Random.Range(0f - shakeIntensity, shakeIntensity);
			cameraShake.z = UnityEngine.Random.Range(0f - shakeIntensity, shakeIntensity);
		}
	}

	public void loadScene(string scene)
	{
		StartCoroutine(loadAsyncScene(scene));
	}

	/// <summary>
	/// Animates the loading indicator every frame until the asynchronous load reports done.
	/// </summary>
	private IEnumerator loadAsyncScene(string scene)
	{
		loading_ixnerix lr = X.showLoading();
		AsyncOperation async = Application.LoadLevelAsync(scene);
		while (!async.isDone)
		{
			lr.doAnim();
			yield return null;
		}
	}

	private void startGameScene(tk2dUIItem item)
	{
		// gameStarted stops repeated taps from starting a second load.
		if (!gameStarted)
		{
			gameStarted = true;
			X.playSound(hangarScript.instance.clipButtonClick, 1f);
			loadScene("gameScene");
		}
	}

	/// <summary>
	/// Only while the hangar is shown: it advances the fade ratio showUI / UIshowingDelay from 0 to
	/// 1, then restarts it after more than one second without input.
	/// </summary>
	private void UIEffect()
	{
		if (!shopActive)
		{
			if (startUI)
			{
				Color theColor;
				if (showUI < UIshowingDelay)
				{
					showUI += Time.deltaTime * UIshowingDelay;
					theColor = new Color(showUI / UIshowingDelay, showUI / UIshowingDelay, showUI / UIshowingDelay, showUI / UIshowingDelay);
				}
				else
				{
					theColor = new Color(1f, 1f, 1f, 1f);
					startUI = false;
				}
			}
			else if (touchDuration <= 1f && releaseDuration > 1f)
			{
				showUI = 0f;
				startUI = true;
			}
		}
		UpdateHideEquip();
	}

	private void UpdateHideEquip()
	{
		if (hideEquip)
		{
			hideEquip = false;
		}
	}

	public static bool isShopActive()
	{
		return shopActive;
	}

	/// <summary>
	/// Returns true when the ray from the shop camera misses the rotating-area layer. In the shop,
	/// drags that begin outside that area are therefore ignored.
	/// </summary>
	private bool isHitInUI(Vector2 touchPos)
	{
		Ray ray = tk2dMainShopCamera.GetComponent<Camera>().ScreenPointToRay(touchPos);
		RaycastHit hitInfo;
		return !Physics.Raycast(ray, out hitInfo, 20000f, uiLodkaRotatingArea);
	}

	/// <summary>
	/// Wraps the angle by at most one turn, then clamps it. Example: 370 becomes 10 and stays 10
	/// within [4.8, 30.12]. 350 is not wrapped, so it clamps to 30.12.
	/// </summary>
	private float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}

	/// <summary>
	/// touchPos is cleared first so a stale position never reaches castTouch. Input is ignored
	/// while any window is visible.
	/// </summary>
	private void handleTouch()
	{
		touchPos = new Vector2(0f, 0f);
		if (WindowsManager.isAnyWindowVisible())
		{
			return;
		}
		if (Input.touchCount > 0)
		{
			if (isHitInUI(Input.GetTouch(0).position) && shopActive)
			{
				return;
			}
			// At the start of a drag, the yaw and pitch accumulators are seeded from the current
			// rotation so the camera does not jump.
			if (!rotate)
			{
				dTouchX = base.transform.rotation.eulerAngles.y;
				dTouchY = base.transform.rotation.eulerAngles.x;
				camAngularVelocityMovingAverage = Vector3.zero;
				lastAngularVelocity = Vector3.zero;
			}
			touchPos = Input.GetTouch(0).position;
			rotate = true;
			castTouch();
			if (shopActive)
			{
				changeCameraToShop = false;
			}
			// Touch deltas are halved. With a delta of 1, yaw changes by 0.5 × 250 × 0.02 = 2.5
			// degrees, against 5 degrees for the mouse path.
			float mouseDeltaX = Input.GetAxis("Mouse X") * 0.5f;
			float mouseDeltaY = Input.GetAxis("Mouse Y") * 0.5f;
			if (skipTouch)
			{
				mouseDeltaX = 0f;
				mouseDeltaY = 0f;
				skipTouch = false;
			}
			dTouchX += mouseDeltaX * xSpeed * 0.02f;
			dTouchY -= mouseDeltaY * ySpeed * 0.02f;
			camAngularVelocityMovingAverage = new Vector3(0f - (lastAngularVelocity.y * 0.15f + 0.85f * mouseDeltaY), lastAngularVelocity.x * 0.15f + 0.85f * mouseDeltaX, 0f);
			lastAngularVelocity = new Vector3(mouseDeltaX, mouseDeltaY, 0f);
			dTouchY = ((!clampPlayerCamera) ? dTouchY : ClampAngle(dTouchY, camAngleMinLimit, camAngleMaxLimit));
			camRotation = Quaternion.Euler(dTouchY, dTouchX, 0f);
			// Places the camera 10 units behind the target along the new rotation, so it orbits
			// the target.
			camPosition = camRotation * new Vector3(0f, 0f, 0f - distance) + targetLookAt.position;
			if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
			{
				skipTouch = true;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			if (isHitInUI(Input.mousePosition) && shopActive)
			{
				return;
			}
			if (!rotate)
			{
				dTouchX = base.transform.rotation.eulerAngles.y;
				dTouchY = base.transform.rotation.eulerAngles.x;
				camAngularVelocityMovingAverage = Vector3.zero;
				lastAngularVelocity = Vector3.zero;
			}
			touchPos = Input.mousePosition;
			rotate = true;
			castTouch();
			if (shopActive)
			{
				changeCameraToShop = false;
			}
			// The mouse path repeats the touch path with unscaled deltas and no skipTouch
			// handling.
			float mouseDeltaX = Input.GetAxis("Mouse X");
			float mouseDeltaY = Input.GetAxis("Mouse Y");
			dTouchX += mouseDeltaX * xSpeed * 0.02f;
			dTouchY -= mouseDeltaY * ySpeed * 0.02f;
			camAngularVelocityMovingAverage = new Vector3(0f - (lastAngularVelocity.y * 0.15f + 0.85f * mouseDeltaY), lastAngularVelocity.x * 0.15f + 0.85f * mouseDeltaX, 0f);
			lastAngularVelocity = new Vector3(mouseDeltaX, mouseDeltaY, 0f);
			dTouchY = ((!clampPlayerCamera) ? dTouchY : ClampAngle(dTouchY, camAngleMinLimit, camAngleMaxLimit));
			camRotation = Quaternion.Euler(dTouchY, dTouchX, 0f);
			camPosition = camRotation * new Vector3(0f, 0f, 0f - distance) + targetLookAt.position;
		}
		else
		{
			// With nothing held, the drag ends and the inertia in averageSpeed fades out.
			touchDuration = 0f;
			releaseDuration += Time.deltaTime;
			rotate = false;
			averageSpeed = Vector3.Lerp(averageSpeed, Vector3.zero, 4f * Time.deltaTime);
		}
	}

	private void rotateCamera()
	{
		// The environment camera eases toward looking at the target at 5 × deltaTime per frame.
		camLookRotation = Quaternion.LookRotation(targetLookAt.position - environmentCamera.transform.position);
		environmentCamera.transform.rotation = Quaternion.Lerp(environmentCamera.transform.rotation, camLookRotation, Time.deltaTime * 5f);
		// boxesToHide is disabled while the environment camera is inside the collider's bounds,
		// and re-enabled once it leaves.
		if (boxesToHideCollider.bounds.Contains(environmentCamera.transform.position))
		{
			if (boxesToHide.activeInHierarchy)
			{
				boxesToHide.SetActive(false);
			}
		}
		else if (!boxesToHide.activeInHierarchy)
		{
			boxesToHide.SetActive(true);
		}
		// While dragging, rotation and the Y-clamped position are applied at once, and the drag's
		// moving average is stored as inertia.
		if (rotate)
		{
			camPosition = new Vector3(camPosition.x, ((!clampPlayerCamera) ? camPosition.y : Mathf.Clamp(camPosition.y, camPosMinLimit, camPosMaxLimit)), camPosition.z);
			averageSpeed = camAngularVelocityMovingAverage * 1.2f;
			base.transform.rotation = camRotation;
			base.transform.position = camPosition;
			return;
		}
		// Without a drag, it adds the inertia to the current Euler angles, clamps pitch,
		// recomputes the orbit position, clamps Y and eases there at 10 × deltaTime.
		Vector3 euler = ((!clampPlayerCamera) ? new Vector3(base.transform.eulerAngles.x + averageSpeed.x, base.transform.eulerAngles.y + averageSpeed.y, base.transform.eulerAngles.z + averageSpeed.z) : new Vector3(ClampAngle(base.transform.eulerAngles.x + averageSpeed.x, camAngleMinLimit, camAngleMaxLimit), base.transform.eulerAngles.y + averageSpeed.y, base.transform.eulerAngles.z + averageSpeed.z));
		base.transform.rotation = Quaternion.Euler(euler);
		camPosition = base.transform.rotation * new Vector3(0f, 0f, 0f - distance) + targetLookAt.position;
		camPosition = new Vector3(camPosition.x, ((!clampPlayerCamera) ? camPosition.y : Mathf.Clamp(camPosition.y, camPosMinLimit, camPosMaxLimit)), camPosition.z);
		base.transform.position = Vector3.Lerp(base.transform.position, camPosition, Time.deltaTime * 10f);
	}

	/// <summary>
	/// The rotation applies at once. When no drag is active, rotateCamera recomputes camPosition
	/// from that rotation, so pos only takes effect while dragging.
	/// </summary>
	public void setCamRotationAndPosition(Vector3 pos, Vector3 rot)
	{
		base.transform.rotation = Quaternion.Euler(rot);
		camPosition = pos;
	}

	/// <summary>
	/// Uses the parent's zoomCamCenter child as the zoom target. A null parent, or one without that
	/// child, returns the camera to its base target.
	/// </summary>
	public void changeTargetLookAt(GameObject parent)
	{
		if (parent != null)
		{
			camChangingToTransform = parent.transform.FindChild("zoomCamCenter");
		}
		else
		{
			camChangingToTransform = null;
		}
	}

	public void updateChangingTargetLookAt()
	{
		if (camChangingToTransform != null)
		{
			// Field of view eases toward 18 while zoomed, and toward currentPlayerCamFoV
			// otherwise, at 10 × deltaTime.
			playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, 18f, Time.deltaTime * 10f);
			targetLookAt = camChangingToTransform;
		}
		else
		{
			playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, currentPlayerCamFoV, Time.deltaTime * 10f);
			targetLookAt = baseCamObjTargetLookAtTransform;
		}
	}

	/// <summary>
	/// Any press resets releaseDuration. While the hangar animation plays, nothing else happens.
	/// </summary>
	private void castTouch()
	{
		releaseDuration = 0f;
		if (hangar.GetComponent<Animation>().isPlaying)
		{
			return;
		}
		touchDuration += Time.deltaTime;
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		RaycastHit hitInfo;
		// A hit on layermask reverses the door animation. Speed 1 becomes -1, and time jumps to
		// the clip's end so the door plays backward from fully open.
		if (Physics.Raycast(ray, out hitInfo, 20000f, layermask))
		{
			hangar.GetComponent<Animation>()["hangar_door"].speed *= -1f;
			hangar.GetComponent<Animation>().Play("hangar_door");
			if (hangar.GetComponent<Animation>()["hangar_door"].speed == -1f)
			{
				hangar.GetComponent<Animation>()["hangar_door"].time = hangar.GetComponent<Animation>()["hangar_door"].length;
			}
		}
	}

	/// <summary>
	/// Flips the playback direction even when the clip is already playing, but starts playback only
	/// when idle. Reverse playback starts from the clip's end.
	/// </summary>
	private void animateShip()
	{
		hangar.GetComponent<Animation>()["hangar_animation"].speed *= -1f;
		if (!hangar.GetComponent<Animation>().isPlaying)
		{
			hangar.GetComponent<Animation>().Play("hangar_animation");
			if (hangar.GetComponent<Animation>()["hangar_animation"].speed == -1f)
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
		// Waits for no shop animation. Equipped items are reloaded before the shop hides. The
		// coroutine is started by name, so it can also be stopped by name.
		if (!shopScript.animationIsPlaying())
		{
			Debug.Log("InventoryItem.equippedSkin = " + InventoryItem.equippedSkin);
			InventoryItem.reloadEquipped();
			shopScript.Hide();
			StartCoroutine("doChangeToHangar");
		}
	}

	private IEnumerator doChangeToShop()
	{
		yield return null;
		GoogleAnalyticsTracking.i.trackShop();
		changeToShop();
	}

	private IEnumerator doChangeToHangar()
	{
		if (shopParentObject != null)
		{
			// Polls every 0.1 seconds until the shop object's animation stops or the object is
			// gone.
			while (shopParentObject != null && shopParentObject.GetComponent<Animation>() != null && shopParentObject.GetComponent<Animation>().isPlaying)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		// Undoes changeToShop: clamping back on, saved field of view restored, player camera off,
		// environment camera shows every layer, and the main menu is active again.
		clampPlayerCamera = true;
		playerCamera.fieldOfView = backupPlayerCameraFOV;
		playerCamera.gameObject.SetActive(false);
		environmentCamera.cullingMask = layerAll;
		mainMenuParentObject.SetActive(true);
		if (shopParentObject != null)
		{
			shopParentObject.SetActive(false);
		}
		environmentCamera.gameObject.SetActive(true);
		shopActive = false;
		changeCameraToShop = false;
		currentPlayerCamFoV = basePlayerCamFoV;
		if (shopParentObject != null)
		{
			UnityEngine.Object.Destroy(shopParentObject);
		}
	}

	public void changeToShop()
	{
		clampPlayerCamera = false;
		// Jumps the hangar animation to its end so the shop opens on the final pose.
		if (hangar.GetComponent<Animation>()["hangar_animation"].time < hangar.GetComponent<Animation>()["hangar_animation"].length)
		{
			hangar.GetComponent<Animation>()["hangar_animation"].time = hangar.GetComponent<Animation>()["hangar_animation"].length;
		}
		mainMenuParentObject.SetActive(false);
		shopParentObject = Instantiate(Resources.Load("prefabs/shop/UI_Shop"), new Vector3(0f, 0f, -100f), Quaternion.identity) as GameObject;
		shopScript = shopParentObject.GetComponent<ShopScript>();
		shopScript.setMainMenuScript(this);
		// Sends the shop's back-button messages to this object.
		shopParentObject.transform.FindChild("btn_back").GetComponent<tk2dUIItem>().sendMessageTarget = base.gameObject;
		shopScript.Show();
		HideEquip();
		shopActive = true;
		changeCameraToShop = true;
		// The player camera draws only the player layer and the environment camera excludes it.
		// The player camera's viewport is shifted down to y -0.665.
		playerCamera.cullingMask = layerPlayer;
		playerCamera.gameObject.SetActive(true);
		environmentCamera.cullingMask = layerExclPlayer;
		// The field of view is saved before the lerp target becomes 50, so doChangeToHangar can
		// restore it.
		backupPlayerCameraFOV = playerCamera.fieldOfView;
		currentPlayerCamFoV = 50f;
		playerCamera.rect = new Rect(playerCamera.rect.x, -0.665f, playerCamera.rect.width, playerCamera.rect.height);
	}

	public void toggleHangarShop()
	{
		// The click sound is skipped when enterShopAtStart is set.
		if (!X.i.enterShopAtStart)
		{
			X.playSound(hangarScript.instance.clipButtonClick, 1f);
		}
		if (!shopActive)
		{
			showAddBtn.SetActive(false);
			GoogleAnalyticsTracking.i.trackShop();
			changeToShop();
		}
		else
		{
			GoogleAnalyticsTracking.i.trackHangar();
			changeToHangar();
		}
	}

	private void SwitchCameras()
	{
		playerCamera.gameObject.SetActive(false);
		environmentCamera.cullingMask = layerAll;
	}

	public void HideEquip()
	{
		hideEquip = true;
	}

	/// <summary>
	/// When an ad is ready it shows the ad, awards 100 credits, saves, and sets addShown, which
	/// Update uses to hide the button.
	/// </summary>
	public void ShowInterstitialAdd()
	{
		if (Advertisement.IsReady(X.i.staticAdID))
		{
			Debug.Log("interstitial show");
			Advertisement.Show(X.i.staticAdID);
			X.i.credits += 100;
			X.saveData();
			X.addShown = true;
		}
	}

	void GameMenuDelegate.menuClosed()
	{
		Debug.Log("menuClosed");
	}

	void GameMenuDelegate.menuOpened()
	{
		Debug.Log("menuOpened");
	}
}
