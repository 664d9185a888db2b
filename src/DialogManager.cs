/*
 * Builds and runs a scrolling conversation window. The static createWindow instantiates the window
 * prefab, and addDialog appends one instantiated item per line of text to a doubly linked list.
 * initData sizes the background, masks, collider and scroll bar and stacks the items top to
 * bottom, and show or showForced starts the reveal. Each later tap through modalClicked reveals
 * the next item, hides the previous item's continue text and eases the scroll area toward it; once
 * every item is shown, the next tap notifies the delegate and destroys the window. Calls must go
 * addDialog, then initData, then show, since initData and the first reveal index into item 0.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class DialogManager : MonoBehaviour
{
	/// <summary>
	/// Side an item is laid out on; addDialog stores it in each item's data, which is handed to the
	/// DialogItem.
	/// </summary>
	public enum DialogOrientation
	{
		Left,
		Right}
	;

	/// <summary>
	/// Horizontal offset added to each item's left edge in initData. It is also doubled and added
	/// to the scroll content length, so with -4 the length shrinks by 8.
	/// </summary>
	public static float LEFT_TEXT_MARGIN = -4f;
	public static bool isVisible = false;
	/// <summary>
	/// Joins the entries inside each STORY and TUTORIAL string.
	/// </summary>
	public static char SEPARATOR = ',';
	/// <summary>
	/// Tags appended after each entry key to name who speaks that entry.
	/// </summary>
	public static string FACE_PILOT = "[Character_1]";
	public static string FACE_GENERAL = "[Character_2]";
	public static string FACE_MIDBOSS = "[Character_3]";
	public static string FACE_BOSS = "[Character_4]";

	/// <summary>
	/// Each STORY constant is one conversation made of key-plus-face-tag entries joined by
	/// SEPARATOR; STORY_1_1 holds three entries spoken by general, pilot and mid boss. The field
	/// name and the keys inside need not match, as in STORY_7_2, which holds the keys STORY_7_4 and
	/// STORY_7_5.
	/// </summary>
	public static string STORY_1_1 = "STORY_1_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_1_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_1_3" + DialogManager.FACE_MIDBOSS;

	public static string STORY_2_1 = "STORY_2_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_2_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_2_3" + DialogManager.FACE_MIDBOSS;

	public static string STORY_3_1 = "STORY_3_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_3_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_3_3" + DialogManager.FACE_MIDBOSS;

	public static string STORY_4_1 = "STORY_4_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_4_2" + DialogManager.FACE_PILOT;

    public static string STORY_5_1 = "STORY_5_1" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_5_2" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_5_3" + DialogManager.FACE_PILOT;

	public static string STORY_6_1 = "STORY_6_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_6_2" + DialogManager.FACE_PILOT;

	public static string STORY_7_1 = "STORY_7_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_7_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_7_3" + DialogManager.FACE_MIDBOSS;
    
	public static string STORY_7_2 = "STORY_7_4" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_7_5" + DialogManager.FACE_PILOT;
    
	public static string STORY_8_1 = "STORY_8_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_8_2" + DialogManager.FACE_MIDBOSS;
    
    public static string STORY_9_1 = "STORY_9_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_9_2" + DialogManager.FACE_PILOT;

	public static string STORY_10_1 = "STORY_10_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_10_2" + DialogManager.FACE_BOSS;
	/// <summary>
	/// Single-entry conversations contain no SEPARATOR.
	/// </summary>
	public static string STORY_10_2 = "STORY_10_3" + DialogManager.FACE_BOSS;
	public static string STORY_10_3 = "STORY_10_4" + DialogManager.FACE_BOSS;

    public static string STORY_11_1 = "STORY_11_1" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_11_2" + DialogManager.FACE_GENERAL;

    public static string STORY_12_1 = "STORY_12_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_12_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_12_3" + DialogManager.FACE_GENERAL;

    public static string STORY_13_1 = "STORY_13_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_13_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
                                     "STORY_13_3" + DialogManager.FACE_MIDBOSS + DialogManager.SEPARATOR + 
                                     "STORY_13_4" + DialogManager.FACE_PILOT;

    public static string STORY_14_1 = "STORY_14_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_14_2" + DialogManager.FACE_PILOT;

    public static string STORY_15_1 = "STORY_15_1" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_15_2" + DialogManager.FACE_MIDBOSS;

    public static string STORY_16_1 = "STORY_16_1" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_16_2" + DialogManager.FACE_GENERAL;

    public static string STORY_17_1 = "STORY_17_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_17_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_17_3" + DialogManager.FACE_MIDBOSS;

	public static string STORY_18_1 = "STORY_18_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_18_2" + DialogManager.FACE_PILOT + DialogManager.SEPARATOR +
	                                 "STORY_18_3" + DialogManager.FACE_MIDBOSS;

    public static string STORY_19_1 = "STORY_19_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
	                                 "STORY_19_2" + DialogManager.FACE_PILOT;

    public static string STORY_20_1 = "STORY_20_1" + DialogManager.FACE_BOSS + DialogManager.SEPARATOR +
	                                 "STORY_20_2" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR+
	                                 "STORY_20_3" + DialogManager.FACE_PILOT;
	public static string STORY_20_2 = "STORY_20_4" + DialogManager.FACE_BOSS;
	public static string STORY_20_3 = "STORY_20_5" + DialogManager.FACE_BOSS;
	public static string STORY_20_4 = "STORY_20_6" + DialogManager.FACE_PILOT;

    // ----------------------------------------------TUTORIAL---------------------------------

    public static string TUTORIAL_1_1 = "TUTORIAL_1_1" + DialogManager.FACE_GENERAL;
	public static string TUTORIAL_2_1 = "TUTORIAL_2_1" + DialogManager.FACE_BOSS;
	/// <summary>
	/// Tutorial conversations use the same key-plus-tag format as the STORY constants.
	/// </summary>
	public static string TUTORIAL_3_1 = "TUTORIAL_3_1" + DialogManager.FACE_GENERAL + DialogManager.SEPARATOR +
		"TUTORIAL_3_2" + DialogManager.FACE_BOSS + DialogManager.SEPARATOR +
		"TUTORIAL_3_3" + DialogManager.FACE_GENERAL;

	/// <summary>
	/// One record per dialog line, built by addDialog together with its instantiated item.
	/// previousItem and nextItem link the records in the order they were added.
	/// </summary>
	public class DialogItemData
	{
		public int level;
		public int order;
		public DialogOrientation orientation;
		public string face;
		public string text;

		public DialogItem dialogItem;
		public GameObject dialogItemGO;
		public DialogItemData previousItem;
		public DialogItemData nextItem;

	}

	/// <summary>
	/// Index of the next item to reveal. It is 0 before the first reveal, set to 1 once
	/// doShowFirstDialog animates item 0, and incremented by each showNextDialogItem; modalClicked
	/// ignores taps while it is 0.
	/// </summary>
	private int dialogToShow;
	/// <summary>
	/// -9999 marks that the scroll bar sizes have not been captured yet; initData records them on
	/// its first call that has a scroll bar and reuses them afterwards.
	/// </summary>
	private float sbTransformPosY = -9999f;
	public GameObject scrollContent;
	public GameObject closeButton;
	public tk2dSprite backgroundSprite;
	/// <summary>
	/// Target alpha for the background fade, taken from the sprite in OnEnable.
	/// </summary>
	private float bgSpriteAlpha;
	private bool bgColorAnim = false;
	private bool _shouldShowDialog;
	/// <summary>
	/// False until the first initData finishes; the mask and collider setup and the capture of the
	/// content and scroll anchors happen only on that first call.
	/// </summary>
	private bool initialized;
	private Vector2 windowSize = new Vector2 (500f, 500f);
	/// <summary>
	/// Cached scroll bar background height, collider height, thumb start position and bar length,
	/// filled once in initData.
	/// </summary>
	private float sbBgH, sbBcH, sbTsp, sbBl;
	private float saTpY;
	private float contentTopLeftY;
	private float scrollAreaY;
	private float contentSize;

	public AudioClip clipDialog;
	private List<DialogItemData> dialogsData = new List<DialogItemData>();
	private tk2dUIScrollableArea scrollAreaScript;
	private DialogManagerDelegate theDelegate;

	private GameObject backgroundGO;
	/// <summary>
	/// Content length copied in showFirstDialog; Update divides the target scroll position by it to
	/// get a 0 to 1 percent.
	/// </summary>
	private float scrollContentLength;

	/// <summary>
	/// Turned on by showNextDialogItem and off when canShowNextDialogItem finds no items left;
	/// while on, Update eases the scroll each frame.
	/// </summary>
	private bool allowLerp = false;
	private float newScrollPosition;
	/// <summary>
	/// Makes the first fade start from zero alpha. It is never set back to true, so only the first
	/// fade resets the color.
	/// </summary>
	private bool startLerp = true;

	void Start ()
	{

	}

	void Awake ()
	{
		dialogToShow = 0;
	}

	void Update ()
	{
		if (allowLerp) {
			// Example: items of height 100 and 120 already shown with a content length of 440 give
			// a target of 220/440 = 0.5. Each frame the value moves a deltaTime*6 fraction of the
			// remaining distance toward it.
			scrollAreaScript.SetScrollPercentWithoutEvent (Mathf.Lerp (scrollAreaScript.Value, newScrollPosition / scrollContentLength, Time.deltaTime * 6f));
		}

		if (bgColorAnim) {
			if (startLerp) {
				backgroundSprite.color = new Color (0f, 0f, 0f, 0f);
				startLerp = false;
			}
			backgroundSprite.color = new Color (0f, 0f, 0f, Mathf.Lerp (backgroundSprite.color.a, bgSpriteAlpha, Time.deltaTime * 8f));
			// Snaps to the exact alpha and stops the fade once within 0.01. The difference is
			// signed, so a current alpha above the target also ends the fade at once.
			if ((bgSpriteAlpha - backgroundSprite.color.a) < 0.01f) {
				backgroundSprite.color = new Color (0f, 0f, 0f, bgSpriteAlpha);
				bgColorAnim = false;
			}
		}
	}

	/// <summary>
	/// Must be called before initData, which reads windowSize to size the background, collider and
	/// scroll bar. Scroll bar sizes are cached on the first initData, so a later size change leaves
	/// the bar as it was.
	/// </summary>
	public void setWindowSize (Vector2 theSize)
	{
		windowSize = theSize;
	}

	/// <summary>
	/// Hides only the scroll bar, and reads scrollAreaScript, which initData assigns, so it must
	/// come after initData.
	/// </summary>
	public void setTransparent (bool transparent)
	{
		if (transparent) {
			scrollAreaScript.scrollBar.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Lays out the window from windowSize and the items added so far, and needs at least one item
	/// because it reads dialogsData[0]. Masks, collider and anchors are set only on the first call;
	/// item positions, content length and scroll bar sizing are redone on every call.
	/// </summary>
	public void initData (string closeButtonText, bool autoHeight)
	{
		isVisible = true;
		// The child names looked up here must exist in the prefab, or the .gameObject access
		// throws.
		scrollAreaScript = transform.FindChild ("ScrollableArea_Vertical").gameObject.GetComponent<tk2dUIScrollableArea> ();
		BoxCollider parentCollider = GetComponent <BoxCollider> ();
		BoxCollider parentItemCollider = GetComponent <BoxCollider> ();
		GameObject backButtonGO = transform.FindChild ("btn_back").gameObject;
		BoxCollider backButtonCollider = backButtonGO.GetComponent <BoxCollider> ();
		GameObject backButtonGraphicGO = backButtonGO.transform.FindChild ("ButtonGraphic").gameObject;
		GameObject backButtonText = backButtonGraphicGO.transform.FindChild ("Text").gameObject;
		tk2dTextMesh tk2dTextMeshBackButtonText = backButtonText.GetComponent <tk2dTextMesh> ();
		tk2dTextMeshBackButtonText.text = closeButtonText;
		GameObject contentGO = scrollAreaScript.gameObject.transform.FindChild ("Content").gameObject;
		tk2dUIScrollbar tk2dUIScrollBar = scrollAreaScript.scrollBar;
		GameObject scrollBarGO = scrollAreaScript.gameObject;

		GameObject scrollGO = null;
		if (tk2dUIScrollBar != null) {
			scrollGO = tk2dUIScrollBar.gameObject;
		}

		GameObject topMaskGO = scrollBarGO.transform.FindChild ("Masks/TopMask").gameObject;
		GameObject bottomMaskGO = scrollBarGO.transform.FindChild ("Masks/BottomMask").gameObject;

		float backgroundPixelsFromBottom, backgroundPixelsFromTop, windowTopY, windowBottomY;
		// setBackground resizes the root collider and background to windowSize. It reports the
		// background's sliced border heights and the window's top and bottom edges, which the mask
		// placement below uses.
		setBackground (autoHeight, parentItemCollider, backButtonGO, backButtonCollider, scrollBarGO, out backgroundPixelsFromBottom, out backgroundPixelsFromTop, out windowTopY, out windowBottomY);

		// The sliced background under the scroll area is hidden after sizing; the fading backdrop
		// is the separate backgroundSprite field.
		backgroundGO.SetActive (false);

		//Bottom MASK
		if (!initialized) {

			// Captured once: the content's top in parent space, and the scroll area's world Y,
			// which is restored after the items are placed.
			contentTopLeftY = contentGO.transform.localPosition.y + parentCollider.size.y / 2f;
			scrollAreaY = scrollBarGO.transform.position.y;

			// Masks sit just inside the background's borders, so a 500-high window with a 20-unit
			// bottom border puts the bottom mask at -250 + 20 = -230. The collider height then
			// becomes the distance between the two masks.
			bottomMaskGO.transform.localPosition = new Vector3 (bottomMaskGO.transform.localPosition.x, windowBottomY + backgroundPixelsFromBottom, bottomMaskGO.transform.localPosition.z);
			topMaskGO.transform.localPosition = new Vector3 (topMaskGO.transform.localPosition.x, windowTopY - backgroundPixelsFromTop, topMaskGO.transform.localPosition.z);
			parentCollider.size = new Vector3 (parentItemCollider.size.x,
				Mathf.Abs (bottomMaskGO.transform.localPosition.y - topMaskGO.transform.localPosition.y), parentCollider.size.z);
		}

		//setup DialogItems
		float itemTopLeftY = parentCollider.size.y / 2f;

		// Items are stacked downward, and the running Y is lowered by each item's height before
		// that item is placed. With a 400-high collider and items 100 and 80 high, item 0 sits at
		// 200 - 100 = 100 and item 1 at 100 - 80 = 20.
		itemTopLeftY -= dialogsData [0].dialogItem.getHeight ();

		int order = 0;
		foreach (DialogItemData dialogData in dialogsData) {

			dialogData.dialogItemGO.transform.parent = contentGO.transform;
			float parentWidth = parentCollider.size.x;
			// X aligns the item with the collider's left edge plus the margin; Z is fixed at -7.
			dialogData.dialogItemGO.transform.localPosition = new Vector3 (
				-parentWidth / 2f + LEFT_TEXT_MARGIN,
				itemTopLeftY, 
				-7f
			);
			// The guard stops the look-ahead at the last item.
			if (order + 1 < dialogsData.Count) {
				itemTopLeftY -= dialogsData [order + 1].dialogItem.getHeight ();
			}

			order++;
		}

		// Restores the scroll area to the world Y captured on the first call.
		scrollBarGO.transform.position = new Vector3 (scrollBarGO.transform.position.x, scrollAreaY, scrollBarGO.transform.position.z);

		contentSize = getContentHeight (parentCollider);

		// Content length is the sum of item heights plus the close button height, less half the
		// collider height, plus twice the margin. For example, items totalling 600, a 40 button, a
		// 400 collider and a margin of -4 give 640 - 200 - 8 = 432. The visible area is likewise
		// half the collider height.
		scrollAreaScript.ContentLength = contentSize - parentCollider.size.y / 2f + 2f * LEFT_TEXT_MARGIN;
		scrollAreaScript.VisibleAreaLength = parentCollider.size.y / 2f;

		if (scrollGO != null) {
			Transform scroolBarThumbStartPosGO = scrollGO.transform.FindChild ("ThumbStartPos");
			BoxCollider thumbColl = scroolBarThumbStartPosGO.FindChild ("ThumbButton").gameObject.GetComponent<BoxCollider> ();

			// First call only: caches heights derived from windowSize. The thumb starts 70 below
			// half the window height, so a 500-high window gives 180, and the bar length is twice
			// that plus half the thumb collider height.
			if (sbTransformPosY == -9999f) { 
				sbTransformPosY = scrollGO.transform.position.y;
				sbBgH = windowSize.y;
				sbBcH = scrollGO.transform.GetComponent<BoxCollider> ().size.y;
				sbTsp = sbBgH / 2f - 70f;
				sbBl = Mathf.Abs (sbTsp * 2 + thumbColl.size.y / 2f);
			}
			// Reapplies the cached sizes on every call.
			scrollGO.transform.FindChild ("Background").gameObject.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2
			(
				scrollGO.transform.FindChild ("Background").gameObject.GetComponent<tk2dSlicedSprite> ().dimensions.x,
				sbBgH
			);
			scrollGO.transform.GetComponent<BoxCollider> ().size = new Vector3
			(
				scrollGO.transform.GetComponent<BoxCollider> ().size.x,
				sbBcH, 
				scrollGO.transform.GetComponent<BoxCollider> ().size.z
			);
			scroolBarThumbStartPosGO.localPosition = new Vector3
			(
				scroolBarThumbStartPosGO.localPosition.x,
				sbTsp,
				scroolBarThumbStartPosGO.localPosition.z
			);
			if (tk2dUIScrollBar != null) {
				tk2dUIScrollBar.scrollBarLength = sbBl;
			}

			// Places the scroll bar 5 units to the right of the collider's right edge.
			scrollGO.transform.localPosition = new Vector3 (parentCollider.size.x * 0.5f + 5f,
				scrollGO.transform.localPosition.y,
				scrollGO.transform.localPosition.z);

		}

		// The close button always gets the localized Continue text and starts hidden.
		changeTextInButton (closeButton, LocalizationManager.i.GetText (LString.CONTINUE));
		closeButton.SetActive (false);

		if (!initialized) {
			initialized = true;
		}

		// Disables the root collider once its size has been used for the layout above.
		parentItemCollider.enabled = false;
	}


	/// <summary>
	/// Expects the button to have a ButtonGraphic/Text child holding a tk2dTextMesh.
	/// </summary>
	private void changeTextInButton (GameObject go, string txt)
	{
		GameObject goText = go.transform.FindChild ("ButtonGraphic").gameObject.transform.FindChild ("Text").gameObject;
		tk2dTextMesh tk2dTextMeshButtonText = goText.GetComponent <tk2dTextMesh> ();
		tk2dTextMeshButtonText.text = txt;
	}

	/// <summary>
	/// Border heights are the sprite's bounds height times the sliced-sprite border fractions. The
	/// local backgroundSprite here is the scroll area's sliced sprite, not the fading field of the
	/// same name. The back button is moved so the bottom of its collider meets the window's bottom
	/// edge.
	/// </summary>
	private void setBackground (bool autoHeight, BoxCollider parentCollider, GameObject backButtonGO, BoxCollider backButtonCollider, GameObject scrollAreaGO, out float pixelsFromBottom, out float pixelsFromTop, out float windowTopY, out float windowBottomY)
	{
		backgroundGO = scrollAreaGO.transform.FindChild ("Background").gameObject;
		tk2dSlicedSprite backgroundSprite = backgroundGO.GetComponent <tk2dSlicedSprite> ();

		pixelsFromBottom = backgroundSprite.CurrentSprite.GetBounds ().size.y * backgroundSprite.borderBottom;
		pixelsFromTop = backgroundSprite.CurrentSprite.GetBounds ().size.y * backgroundSprite.borderTop;

		parentCollider.size = new Vector3 (windowSize.x, windowSize.y, parentCollider.size.z);
		backgroundSprite.dimensions = new Vector2 (windowSize.x, windowSize.y);
		windowTopY = backgroundSprite.dimensions.y / 2f;
		windowBottomY = -backgroundSprite.dimensions.y / 2f;
		backButtonGO.transform.localPosition = new Vector3 (backButtonGO.transform.localPosition.x, windowBottomY + backButtonCollider.size.y / 2f, backButtonGO.transform.localPosition.z);
	}

	/// <summary>
	/// Sums every item's height and adds the close button's world-space collider height.
	/// </summary>
	private float getContentHeight (BoxCollider collider)
	{
		float result = 0f;
		foreach (DialogItemData dialogData in dialogsData) {
			result += dialogData.dialogItem.getHeight ();
		}
		return result + closeButton.GetComponent<Collider> ().bounds.size.y;
	}

	public void closeWindow ()
	{
	}

	/// <summary>
	/// Clears the shared dialog flags, notifies the delegate before destruction, then destroys the
	/// whole window along with its items.
	/// </summary>
	public void doCloseWindow ()
	{
		X.i.activeDialog = false;

		if (theDelegate != null) {
			theDelegate.dialogClosed ();
		}
		isVisible = false;
		Destroy (gameObject);
	}

	/// <summary>
	/// Even with a delay of 0, the sound plays after the coroutine's first yield, not during this
	/// call.
	/// </summary>
	public void playSoundDelayed (AudioClip sound, float delay)
	{
		StartCoroutine (doPlaySoundDelayed (sound, delay));
	}

	private IEnumerator doPlaySoundDelayed (AudioClip sound, float delay)
	{
		yield return new WaitForSeconds (delay);
        CommonScript.Instance.playSound(sound, 1f);
	}

	public void setDelegate (DialogManagerDelegate _theDelegate)
	{
		theDelegate = _theDelegate;
	}

	/// <summary>
	/// Instantiates the prefab from Resources at the screen centre divided by X.i.ratioW on both
	/// axes, with Z at -150; a 1920x1080 screen with a ratio of 2 gives (480, 270). The prefab must
	/// carry a DialogManager component.
	/// </summary>
	public static DialogManager createWindow (Transform transformParent)
	{
		object window = Resources.Load ("prefabs/ui/DialogManager");
		GameObject dialogManagerGO = (GameObject) GameObject.Instantiate ((UnityEngine.Object) window, new Vector3 (Screen.width / 2f / X.i.ratioW, Screen.height / 2f / X.i.ratioW, -150f), Quaternion.identity);
		dialogManagerGO.transform.parent = transformParent;
		DialogManager manager = dialogManagerGO.GetComponent <DialogManager> ();
		return manager;
	}

	/// <summary>
	/// Instantiates a DialogItem prefab at the scroll content position, fills it in, and links it
	/// after the last added record; it is not parented to the content until initData. The speaker
	/// name comes from the face string's last character: '1' to '4' give pilot, general, mid boss
	/// or boss, and any other ending sets no name.
	/// </summary>
	public void addDialog (int level, DialogOrientation orientation, string faceImg, string text)
	{
		DialogItemData data = new DialogItemData ();
		data.level = level;
		data.orientation = orientation;
		data.face = faceImg;
		data.text = text;

		object itemObject = Resources.Load ("prefabs/ui/DialogItem");
		GameObject dialogItemGO = (GameObject) GameObject.Instantiate ((UnityEngine.Object) itemObject, new Vector3 (scrollContent.transform.position.x, scrollContent.transform.position.y, scrollContent.transform.position.z), Quaternion.identity);
		data.dialogItemGO = dialogItemGO;
		DialogItem dialogItem = dialogItemGO.GetComponent <DialogItem> ();
		data.dialogItem = dialogItem;
		dialogItem.manager = this;

		//set dialog data in it
		dialogItem.setFace (faceImg);
		dialogItem.setText (text);
		dialogItem.setData (data);

		if (faceImg.EndsWith ("1")) {
			dialogItem.setName (LocalizationManager.i.GetText (LString.NAME_PILOT));
		} else if (faceImg.EndsWith ("2")) {
			dialogItem.setName (LocalizationManager.i.GetText (LString.NAME_GENERAL));
		} else if (faceImg.EndsWith ("3")) {
			dialogItem.setName (LocalizationManager.i.GetText (LString.NAME_MIDBOSS));
		} else if (faceImg.EndsWith ("4")) {
			dialogItem.setName (LocalizationManager.i.GetText (LString.NAME_BOSS));
		}

		if (dialogsData.Count == 0) {
			data.previousItem = null;
		} else {
			data.previousItem = dialogsData [dialogsData.Count - 1];
			dialogsData [dialogsData.Count - 1].nextItem = data;
		}
	
		dialogsData.Add (data);

	}

	/// <summary>
	/// Taps before the first reveal are ignored, because dialogToShow stays 0 until the delayed
	/// part of doShowFirstDialog runs.
	/// </summary>
	public void modalClicked ()
	{
		if (dialogToShow > 0) {
			showNextDialogItem ();
		}
	}

	/// <summary>
	/// The target scroll is the summed height of every item before the one being revealed, so
	/// revealing item 2 after items of 100 and 120 aims at 220. With no items left, the window
	/// closes instead.
	/// </summary>
	public void showNextDialogItem ()
	{

		if (canShowNextDialogItem ()) {
			allowLerp = true;
			newScrollPosition = 0f;
			for (int i = 0; i < dialogToShow; i++) {
				newScrollPosition += dialogsData [i].dialogItem.getHeight ();
			}

			if (dialogsData [dialogToShow].previousItem != null) {
				dialogsData [dialogToShow].previousItem.dialogItem.hideContinueText ();
			}
			playSoundDelayed (clipDialog, 0f);
			// The post-increment animates the current item and advances the index in one step.
			dialogsData [dialogToShow++].dialogItem.animate ();
		} else {
			doCloseWindow ();
		}
	}

	public void showCloseButton ()
	{
	}

	/// <summary>
	/// The result of shouldShowDialog is overwritten with true, so this always calls
	/// showFirstDialog and then reports the view to analytics.
	/// </summary>
	public void show ()
	{
		_shouldShowDialog = shouldShowDialog ();
        _shouldShowDialog = true;
        if (!_shouldShowDialog)
        {
            closeWindow();
        }
		else 
			showFirstDialog ();

		GoogleAnalyticsTracking.i.trackDialog ();
	}

	/// <summary>
	/// Starts the reveal like show, without the analytics call.
	/// </summary>
	public void showForced ()
	{
		showFirstDialog ();
	}

	/// <summary>
	/// Must follow initData, which sets the ContentLength cached here for the scroll easing.
	/// </summary>
	public void showFirstDialog ()
	{
		scrollContentLength = scrollAreaScript.ContentLength;

		StartCoroutine (doShowFirstDialog ());
	}

	/// <summary>
	/// Notifies the delegate at once, waits half a second, then reveals item 0, sets the next index
	/// to 1 and starts the background fade.
	/// </summary>
	public IEnumerator doShowFirstDialog ()
	{
		if (theDelegate != null) {
			theDelegate.dialogShown ();
		}

		yield return new WaitForSeconds (0.5f);

		playSoundDelayed (clipDialog, 0f);
		dialogsData [0].dialogItem.animate ();
		dialogToShow = 1;
		bgColorAnim = true;
	}

	/// <summary>
	/// Besides checking, this also stops the scroll easing when the end is reached.
	/// </summary>
	public bool canShowNextDialogItem ()
	{
		if (dialogToShow >= dialogsData.Count) {
			allowLerp = false;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Saves the prefab's background alpha as the fade target and clears the visible alpha so the
	/// fade starts from zero. In the tutorial, when the player's health is 0 or less, the target
	/// becomes fully opaque.
	/// </summary>
	void OnEnable ()
	{
		X.i.activeDialog = true;

        bgSpriteAlpha = backgroundSprite.color.a;
        backgroundSprite.color = new Color(0f, 0f, 0f, 0f);

        if (X.i.IsTutorial() && CommonScript.Instance.playerScript.health <= 0f)
        {
            bgSpriteAlpha = 1f;
        }

	}

	/// <summary>
	/// True when any item was added for the level after X.i.Level, that is X.i.Level + 1.
	/// </summary>
	private bool shouldShowDialog ()
	{

		foreach (DialogItemData dialogData in this.dialogsData) {
			if (dialogData.level == X.i.Level + 1) {
				return true;
			}
		}

		return false;
	}
}
