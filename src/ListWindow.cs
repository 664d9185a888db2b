/*
 * Lays out a scrollable list window: initData sizes the window and its back button to windowSize,
 * fits masks and the list collider inside the background borders, stacks the given drawables top
 * to bottom, and sets the scroll area and scrollbar lengths. Mask, collider and scrollbar
 * measurements are taken on the first call only and reused by later calls on the same instance.
 * Escape or closeWindow destroys the parent object, and the static isVisible flag tracks whether a
 * window is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListWindow : MonoBehaviour {

    /// <summary>
    /// Static, so one flag is shared by every window: set by initData, cleared by closeWindow.
    /// </summary>
    public static bool isVisible = false;
    /// <summary>
    /// Set through setWindowSize before initData, which reads it.
    /// </summary>
    private Vector2 windowSize = new Vector2(500, 500);
    private List<ListDrawable> drawables = new List<ListDrawable>();

    private bool initialized = false;

    /// <summary>
    /// Scrollbar background height, collider height, thumb start y and bar length, computed on the
    /// first initData and reused.
    /// </summary>
    private float sbBgH = 0f;
    private float sbBcH = 0f;
    private float sbTsp = 0f;
    private float sbBl = 0f;

    private float saTpY = 0f;

    /// <summary>
    /// -9999 marks that the scrollbar measurements have not been taken yet.
    /// </summary>
    private float sbTransformPosY = -9999f;

    /// <summary>
    /// Shared static, used as padding on each side of text and to pad the scroll content length.
    /// </summary>
    public static float LEFT_TEXT_MARGIN = 22f;

    public tk2dClippedSprite hex_up;
    public tk2dClippedSprite hex_bottom;

    private float contentTopLeftY;
    private float scrollAreaY;

	void Start () {
	   
	}

    public void setWindowSize(Vector2 theSize)
    {
        windowSize = theSize;
    }

    private float contentSize;

	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            closeWindow();
        }
	}

    private tk2dSlicedSprite backgroundSprite;
    public void initData(List<ListDrawable> _drawables, string closeButtonText, bool autoHeight)
    {
        isVisible = true;
        drawables = _drawables;

        tk2dUIScrollableArea uiScrollableArea = gameObject.GetComponent<tk2dUIScrollableArea>();

        BoxCollider listCollider = GetComponent<BoxCollider>();

        BoxCollider coll = transform.parent.GetComponent<BoxCollider>();
        
        GameObject closeBtn = transform.parent.FindChild("btn_back").gameObject;
        tk2dUIItem btnMain = transform.parent.FindChild("btn_back").GetComponent<tk2dUIItem>();

        BoxCollider btnColl = closeBtn.GetComponent<BoxCollider>();
        GameObject buttonGraphic = closeBtn.transform.FindChild("ButtonGraphic").gameObject;
        GameObject upText = buttonGraphic.transform.FindChild("Text").gameObject;

        tk2dTextMesh closeButtonTextMesh = upText.GetComponent<tk2dTextMesh>();

        closeButtonTextMesh.text = closeButtonText;

        GameObject performanceList = uiScrollableArea.gameObject.transform.FindChild("Content").gameObject;

        tk2dUIScrollbar sb = uiScrollableArea.scrollBar;

        GameObject sc = uiScrollableArea.gameObject;

        GameObject sbGo = null;

        if (sb != null)
            sbGo = sb.gameObject;

        GameObject topMaskGO = transform.FindChild("Masks/TopMask").gameObject;
        GameObject bottomMaskGO = transform.FindChild("Masks/BottomMask").gameObject;

        GameObject bgGO = transform.FindChild("Background").gameObject;

        backgroundSprite = bgGO.GetComponent<tk2dSlicedSprite>();

        // Sliced-sprite borders are fractions of the sprite height, so multiplying turns them into
        // world heights.
        float borderBottom = backgroundSprite.CurrentSprite.GetBounds().size.y * backgroundSprite.borderBottom;
        float borderTop = backgroundSprite.CurrentSprite.GetBounds().size.y * backgroundSprite.borderTop;       

        if (autoHeight)
        {
        }

        coll.size = new Vector3(windowSize.x, windowSize.y, coll.size.z);

        backgroundSprite.dimensions = windowSize;

        float btnCOff = borderBottom;
        float btnSOff = borderBottom;
        float topGoalHalf = backgroundSprite.dimensions.y / 2;
        float bottomGoalHalf = -backgroundSprite.dimensions.y / 2;

        // Places the back button so its collider's bottom edge lines up with the bottom of the
        // background.
        closeBtn.transform.localPosition = new Vector3(closeBtn.transform.localPosition.x, bottomGoalHalf + btnColl.size.y / 2, closeBtn.transform.localPosition.z);
        
        // First call only: masks go just inside the top and bottom borders and the list collider
        // spans the gap between them; a 500-high window with 30-high borders puts the masks at 220
        // and -220 and makes the list 440 high.
        if (!initialized)
        {
            contentTopLeftY = performanceList.transform.localPosition.y + listCollider.size.y / 2;
            scrollAreaY = sc.transform.position.y;
            bottomMaskGO.transform.localPosition = new Vector3(bottomMaskGO.transform.localPosition.x, bottomGoalHalf + borderBottom, bottomMaskGO.transform.localPosition.z);
            topMaskGO.transform.localPosition     = new Vector3(topMaskGO.transform.localPosition.x    , topGoalHalf - borderTop, topMaskGO.transform.localPosition.z);
            listCollider.size = new Vector3(coll.size.x, Mathf.Abs(bottomMaskGO.transform.localPosition.y - topMaskGO.transform.localPosition.y), listCollider.size.z);
        }

        // The hex decorations sit on the top and bottom edges of the list area.
        hex_bottom.transform.localPosition = new Vector3(0f, listCollider.center.y - listCollider.bounds.size.y / 2, -1f);
        hex_up.transform.localPosition = new Vector3(0f, listCollider.center.y + listCollider.bounds.size.y / 2, -1f);

        // Items stack downward from the top of the list area, each placed at the running y before
        // y drops by its height; a 440-high list puts the first item at 220 and, if it is 50 high,
        // the next at 170.
        float halfBoxHeight = listCollider.size.y / 2;
        foreach (ListDrawable drawable in drawables)
        {
            drawable.getGO().transform.parent = performanceList.transform;

            if (drawable is ListDrawableText)
            {
                ListDrawableText drawableText = (ListDrawableText)drawable;

                float boxCoWidth = listCollider.size.x;

                drawable.getGO().transform.localPosition = new Vector3(0, halfBoxHeight, -7f);

                // Text wraps to the list width minus the margin on both sides.
                drawableText.setFormatting((int)(boxCoWidth - (2 * LEFT_TEXT_MARGIN)));
            }else if(drawable is ListDrawableImage){
           
                ListDrawableImage drawableImage = (ListDrawableImage)drawable;

                float boxCoWidth = listCollider.size.x;

                drawable.getGO().transform.localPosition = new Vector3(0, halfBoxHeight, -7f);
            }

            halfBoxHeight -= drawable.getHeight();            
        }

        Vector3 rootTopLeft = new Vector3(performanceList.transform.position.x - listCollider.size.x / 2, contentTopLeftY, performanceList.transform.position.z);

        sc.transform.position = new Vector3(sc.transform.position.x, scrollAreaY, sc.transform.position.z);    
        
        contentSize = getContentHeight(listCollider);        

        // Content length is the total item height less half the list height plus two margins:
        // items totalling 600 in a 440-high list give 600 - 220 + 44 = 424, with a visible length
        // of 220.
        uiScrollableArea.ContentLength = contentSize - listCollider.size.y / 2 + 2*LEFT_TEXT_MARGIN;
        uiScrollableArea.VisibleAreaLength = listCollider.size.y / 2;

        if (sbGo != null)
        {
            Transform thSb = sbGo.transform.FindChild("ThumbStartPos");

            BoxCollider thBc = thSb.FindChild("ThumbButton").gameObject.GetComponent<BoxCollider>();

            // Measured once: the scrollbar background matches the window height, the thumb starts
            // 70 below half that height, and the bar length is twice that start plus half the
            // thumb; window height 500 and a 40-high thumb give a start of 180 and a length of
            // 380.
            if (sbTransformPosY == -9999)
            {
                sbTransformPosY = sbGo.transform.position.y;
                sbBgH = (windowSize.y);
                sbBcH = sbGo.transform.GetComponent<BoxCollider>().size.y;

                sbTsp = sbBgH/2 - 70f;

                sbBl = Mathf.Abs(sbTsp*2 + thBc.size.y /2);
            }

            sbGo.transform.FindChild("Background").gameObject.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(sbGo.transform.FindChild("Background").gameObject.GetComponent<tk2dSlicedSprite>().dimensions.x, sbBgH);
            sbGo.transform.GetComponent<BoxCollider>().size = new Vector3(sbGo.transform.GetComponent<BoxCollider>().size.x, sbBcH, sbGo.transform.GetComponent<BoxCollider>().size.z);
            thSb.localPosition = new Vector3(thSb.localPosition.x, sbTsp, thSb.localPosition.z);

            if (sb != null)
            {
                sb.scrollBarLength = sbBl;
            }

            // The scrollbar sits 5 units right of the list's right edge.
            sbGo.transform.localPosition = new Vector3(listCollider.size.x * 0.5f + 5f, sbGo.transform.localPosition.y, sbGo.transform.localPosition.z);
        }

        if (!initialized)
            initialized = true;

        // The parent collider is turned off once layout is done.
        coll.enabled = false;
    }

    /// <summary>
    /// Total height of all drawables, summed in list order.
    /// </summary>
    private float getContentHeight(BoxCollider collider)
    {
        float res = 0;

        foreach (ListDrawable drawable in drawables)
        {
            res += drawable.getHeight();
        }

        return res;
    }    

    /// <summary>
    /// Closes this window (destroys it's parent)
    /// </summary>
    public void closeWindow()
    {
        // Destroying the parent removes the whole window, back button included.
        X.playSound(hangarScript.instance.clipButtonClick,1f);
        isVisible = false;
        Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// Utility method that lets you set a gameObject's position by an offset in both x and y position
    /// </summary>
    /// <param name="obj">The gameobject / transform/ etc. that you want to move by an offset</param>
    /// <param name="_xOffset">The offset that should be applied to the x position</param>
    /// <param name="_yOffset">The offset that should be applied to the y position</param>
    public static void setOffset(Object obj, float _xOffset, float _yOffset)
    {
        // Only the exact types GameObject, BoxCollider and Transform are handled; anything else,
        // subclasses included, is left alone. Offsets are subtracted, so setOffset(go, 10, 20)
        // moves go 10 left and 20 down in world space.
        if (obj.GetType() == typeof(GameObject))
        {
            GameObject go = (GameObject)obj;

            go.transform.position = new Vector3(go.transform.position.x - _xOffset, go.transform.position.y - _yOffset, go.transform.position.z);
        }
        else if (obj.GetType() == typeof(BoxCollider))
        {
            BoxCollider co = (BoxCollider)obj;
            // A collider's centre moves by half the offset, in its local space.
            co.center = new Vector3(co.center.x - _xOffset / 2, co.center.y - _yOffset / 2, co.center.z);
        }
        else if (obj.GetType() == typeof(Transform))
        {
            Transform t = (Transform)obj;
            t.position = new Vector3(t.position.x - _xOffset, t.position.y - _yOffset, t.position.z);
        }
        
    }
}
