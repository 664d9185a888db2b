/*
 * Builds a scrollable text popup at runtime. initData fills in the text and close-button label,
 * optionally fits the window height to the text, and resizes the background and container. It then
 * lays out the back button, masks, scroll area and scrollbar, and disables the container collider.
 * Positions recorded on the first initData call are reused on later calls. closeWindow notifies
 * the delegate, clears the shared visibility flag and destroys the parent object.
 */
using UnityEngine;

public class TextWindow : MonoBehaviour {

	public interface TextWindowDelegate {
		void windowClosed();
	}
	/// <summary>
	/// This flag is static, so every window shares it. initData sets it, closeWindow clears it, and
	/// WindowsManager reads it.
	/// </summary>
	public static bool isVisible;
	public static float TEXT_MARGIN = 10.0f;
	private bool initialized = false;
	/// <summary>
	/// These hold the scrollbar background height, collider height, thumb start position and bar
	/// length, captured once on the first pass that has a scrollbar.
	/// </summary>
	private float sbBgH, sbBcH, sbTsp, sbBl;
	private Vector2 windowSize = new Vector2 (500, 500);
	/// <summary>
	/// -9999 marks that the scrollbar values above have not been captured yet.
	/// </summary>
	private float sbTransformPosY = -9999;
	private float saTpY;
	private string textContent;
	private float contentTopLeftY;
	private float scrollAreaY;
	private float contentSize;
	private TextWindowDelegate _delegate;
	private GameObject backButtonGO;

	public void setWindowSize(Vector2 theSize) {
		windowSize = theSize;
	}

	void Start() {

	}

	public void setDelegate(TextWindowDelegate theDelegate) {
		_delegate = theDelegate;
	}

	/// <summary>
	/// The parent must hold a BoxCollider and a btn_back child with ButtonGraphic/Text. This object
	/// must hold Masks/TopMask, Masks/BottomMask, Background and Content. Call setWindowSize first
	/// for any width other than the default 500.
	/// </summary>
	public void initData(string text, string closeButtonText, bool autoHeight) {
		isVisible = true;
		textContent = text;
		// REFERENCES
		var scrollableArea	=	gameObject.GetComponent<tk2dUIScrollableArea>();
		var boxCollider 	=	GetComponent<BoxCollider>();
		var container 		=	transform.parent.GetComponent<BoxCollider>();
		backButtonGO 		= 	transform.parent.FindChild("btn_back").gameObject;	
		var backButton 		= 	transform.parent.FindChild("btn_back").GetComponent<tk2dUIItem>();
		var backCollider 	=	backButtonGO.GetComponent<BoxCollider>();
		var backGraphic		=	backButtonGO.transform.FindChild("ButtonGraphic").gameObject;
		var backButtonText	=	backGraphic.transform.FindChild("Text").gameObject;
		var backButtonTMesh	=	backButtonText.GetComponent<tk2dTextMesh>();
		backButtonTMesh.text = closeButtonText;
		var content 		= 	scrollableArea.gameObject.transform.FindChild("Content").gameObject;
		var scrollBar 		= 	scrollableArea.scrollBar;
		var scroll	 		= 	scrollableArea.gameObject;
		GameObject scrollBarGO = null;

		if (scrollBar != null){
			scrollBarGO		= 	scrollBar.gameObject;
		}
		var topMask 		= 	transform.FindChild("Masks/TopMask").gameObject;
		var bottomMask 		= 	transform.FindChild("Masks/BottomMask").gameObject;
		var background 		= 	transform.FindChild("Background").gameObject;
		tk2dSlicedSprite bgSprite = background.GetComponent<tk2dSlicedSprite>();
		var bottomBorderHeight = bgSprite.CurrentSprite.GetBounds().size.y * bgSprite.borderBottom;
		var topBorderHeight = bgSprite.CurrentSprite.GetBounds().size.y * bgSprite.borderTop;
		// RESIZE BACKGROUND
		if (autoHeight){
			var textHeight = getTextHeight(text);
			// Example: text 100 high, a margin of 10 and borders of 20 and 20 give 100 + 20 + 20 +
			// 20 = 160.
			windowSize.y = textHeight + 2 * TEXT_MARGIN + topBorderHeight + bottomBorderHeight;
			// Text shorter than the back button's collider is counted twice: text 30 high with a
			// 60-high collider adds another 30.
			if (textHeight < backCollider.size.y){
				windowSize.y +=  textHeight;
			}
		}
		
		container.size = new Vector3(windowSize.x, windowSize.y, container.size.z);
		bgSprite.dimensions = windowSize;
		// HOLE 
		float settingsH = bottomBorderHeight;
		float holePosTopOffset 		= settingsH;
		float holePosBottomOffset 	= settingsH;
		float holePosBorder 		= bgSprite.dimensions.y/2f;
		// These are the top and bottom edges in local space; a 160-high window gives 80 and -80.
		float holePosBottom 		= -bgSprite.dimensions.y/2f;

		// Places the back button so the bottom of its collider sits on the window's bottom edge.
		backButtonGO.transform.localPosition = new Vector3(backButtonGO.transform.localPosition.x, holePosBottom+backCollider.size.y/2, backButtonGO.transform.localPosition.z);
		// HOLE POSITION
		
		if (!initialized){
			// These baselines are captured only on the first call, so later calls reuse the
			// original positions.
			contentTopLeftY 		= content.transform.localPosition.y + boxCollider.size.y/2;
			scrollAreaY 			= scroll.transform.position.y;
			// HOLE SIZE
			bottomMask.transform.localPosition 	= new Vector3(bottomMask.transform.localPosition.x,  holePosBottom + settingsH, bottomMask.transform.localPosition.z);
			topMask.transform.localPosition 	= new Vector3(topMask.transform.localPosition.x,  holePosBorder - topBorderHeight, topMask.transform.localPosition.z);
			// The scroll collider takes the container's width and spans exactly the gap between
			// the two masks.
			boxCollider.size 					= new Vector3(container.size.x, UnityEngine.Mathf.Abs(bottomMask.transform.localPosition.y-topMask.transform.localPosition.y), boxCollider.size.z);

		}
		Vector3 newPos 		= new Vector3(content.transform.position.x-boxCollider.size.x/2, contentTopLeftY, content.transform.position.z); 
		scroll.transform.position = new Vector3( scroll.transform.position.x, scrollAreaY, scroll.transform.position.z);
		// CONTENT
		contentSize			= getContentHeight(boxCollider);
		// Content length is the text height minus half the collider height plus both margins. Text
		// 300 high with a 200-high collider gives 300 - 100 + 20 = 220.
		scrollableArea.ContentLength 	= contentSize - boxCollider.size.y/2 + 2 * TEXT_MARGIN;
		scrollableArea.VisibleAreaLength = boxCollider.size.y/2;
		// SCROLLBAR
		if (scrollBarGO != null){
			Transform thumbStartPos = scrollBar.transform.FindChild("ThumbStartPos");
			var tsButton = thumbStartPos.FindChild("ThumbButton").gameObject;
			var tsButtonColider = tsButton.GetComponent<BoxCollider>();
			if (sbTransformPosY == -9999){
				sbTransformPosY 	= scrollBarGO.transform.position.y;
				sbBgH 				= windowSize.y;
				sbBcH 				= scrollBarGO.transform.GetComponent<BoxCollider>().size.y;
				// The thumb starts 70 units below half the window height. A 500 height gives 180,
				// and with a 40-high thumb button the bar length is |360 + 20| = 380.
				sbTsp				= sbBgH/2.0f - 70;
				sbBl 				= UnityEngine.Mathf.Abs(sbTsp*2f+tsButtonColider.size.y/2f);
			}
			scrollBarGO.transform.FindChild("Background").gameObject.GetComponent<tk2dSlicedSprite>().dimensions 	= new Vector2(scrollBarGO.transform.FindChild("Background").gameObject.GetComponent<tk2dSlicedSprite>().dimensions.x, sbBgH);
			scrollBarGO.transform.GetComponent<BoxCollider>().size        																				= new Vector3(scrollBarGO.transform.GetComponent<BoxCollider>().size.x, 		    sbBcH,  scrollBarGO.transform.GetComponent<BoxCollider>().size.z);
			thumbStartPos.localPosition        																											= new Vector3(thumbStartPos.localPosition.x, 												   sbTsp, 				   thumbStartPos.localPosition.z);

			if (scrollBar != null){
				scrollBar.scrollBarLength = sbBl; 
			}

			// Puts the scrollbar 5 units to the right of the scroll collider's right edge.
			scrollBarGO.transform.localPosition 																										= new Vector3(boxCollider.size.x*0.5f+5f,													    scrollBarGO.transform.localPosition.y, scrollBarGO.transform.localPosition.z);
		}


		if (!initialized){
			initialized = true;
		}
		container.enabled = false;
	}

	public void hideButton(){
		backButtonGO.SetActive(false);
	}

	private float getContentHeight(BoxCollider collider){
		tk2dTextMesh contentText 	= transform.FindChild("Content/text").GetComponent<tk2dTextMesh>();
		contentText.text 			= textContent;
		// Unlike getTextHeight, this also anchors the text at the top of the collider, inset by
		// the margin.
		contentText.transform.localPosition = new Vector3(TEXT_MARGIN, 0 + collider.size.y/2, contentText.transform.localPosition.z);
		// The wrap width leaves a margin on each side: a 500 width wraps at 480.
		contentText.wordWrapWidth 	= (int)(windowSize.x - 2 * TEXT_MARGIN);
		var bounds = contentText.GetEstimatedMeshBoundsForString(textContent);
		float textHeight = bounds.size.y;
		
		return textHeight;
	}

	public float getTextHeight(string theText){
		tk2dTextMesh contentText 	= transform.FindChild("Content/text").GetComponent<tk2dTextMesh>();
		contentText.text 			= theText;
		contentText.wordWrapWidth 	= (int)(windowSize.x - 2 * TEXT_MARGIN);
		var bounds = contentText.GetEstimatedMeshBoundsForString(theText);
		float textHeight = bounds.size.y;
		
		return textHeight;
	}

	public void closeWindow() {
		X.playSound(hangarScript.instance.clipButtonClick, 1f);
		if (_delegate != null)
			_delegate.windowClosed();

		isVisible = false;
		// Destroys the parent, which removes the back button and the container together with this
		// window.
		Destroy(transform.parent.gameObject);	
	}

	public static void setOffset(Object obj, float _xOffset, float _yOffset){
		
		// Only exact type matches are moved; any other object is left unchanged. A collider's
		// center moves by half the offset.
		if (obj.GetType() == typeof(GameObject)){
			GameObject gameObj = (GameObject)obj;
			gameObj.transform.position = new Vector3(gameObj.transform.position.x - _xOffset, gameObj.transform.position.y - _yOffset, gameObj.transform.position.z);
		} else if (obj.GetType() == typeof(BoxCollider)){
			BoxCollider boxCollider = (BoxCollider)obj;
			boxCollider.center = new Vector3(boxCollider.center.x - _xOffset/2, boxCollider.center.y - _yOffset/2, boxCollider.center.z);
		} else if (obj.GetType() == typeof(Transform)){
			Transform transformObj = (Transform)obj;
			transformObj.position = new Vector3(transformObj.position.x - _xOffset, transformObj.position.y - _yOffset, transformObj.position.z);
		}
	}
}
