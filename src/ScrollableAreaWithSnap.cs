/*
 * Scrolls a content container along one axis and eases it to snap points after a drag or a forced
 * step. The scroll state is a percent, and the content offset is (contentLength -
 * visibleAreaLength) times that percent. Scrollbar, scroll wheel and the Value setter write the
 * percent directly. A background press subscribes BackgroundOverUpdate to the UI manager's input
 * updates, which drags, rubber-bands and snaps back the content. When that ends, updatingSnap lets
 * Update ease the x offset to the nearest snap point, notify the delegate and scale the centred
 * item's sprite.
 */
using UnityEngine;
using System;

public class ScrollableAreaWithSnap : MonoBehaviour {

    // All allowed scroll directions
    public enum Axes {
        XAxis,
        YAxis
    }

    public event Action<ScrollableAreaWithSnap> OnScroll;

    /// <summary>
    /// Drag distance, in this transform's local units along the scroll axis, that a press must
    /// exceed before it counts as a swipe.
    /// </summary>
    const float SWIPE_SCROLLING_FIRST_SCROLL_THRESHOLD = 0.02f;
    /// <summary>
    /// Step applied to Value per wheel notch when there is no scrollbar.
    /// </summary>
    const float WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 0.1f;

    public GameObject contentContainer;
    public tk2dUIScrollbar scrollBar;
    public tk2dUIItem backgroundUIItem;

    public bool allowSwipeScrolling = false;
	public bool allowForceButtons = false;

    [SerializeField]
    // Useful length when *measuring* the scrollable content
    private float contentLength = 1.0f;

    [SerializeField]
    // Useful length when calculating scroll position and bounds
    private float visibleAreaLength = 1.0f;

    [HideInInspector]
    [SerializeField]
    private tk2dUILayout backgroundLayoutItem;

    [HideInInspector]
    [SerializeField]
    private tk2dUILayoutContainer contentLayoutContainer;

    public Axes scrollAxes = Axes.YAxis;
    public bool disableSwipeScrolling = true;
    public bool allowScrollWheel = true;

    private bool isBackgroundButtonDown = false;
    private bool isBackgroundButtonOver = false;
    private bool isSwipeScrollingInProgress = false;

    private Vector3 swipeScrollingPressDownStartLocalPos = Vector3.zero;
    private Vector3 swipeScrollingContentStartLocalPos = Vector3.zero;
    private Vector3 swipeScrollingContentDestLocalPos = Vector3.zero;
    private Vector3 swipePrevScrollingContentPressLocalPos = Vector3.zero;

    private float swipeCurrVelocity;
    private float snapBackVelocity;
    public string SendMessageOnScrollMethodName = string.Empty;

    /// <summary>
    /// Setting routes through ContentLengthVisibleAreaLengthChange, which keeps the scrolled
    /// distance and recomputes the percent.
    /// </summary>
    public float ContentLength {
        get {
            return contentLength;
        }
        set {
            ContentLengthVisibleAreaLengthChange(contentLength, value, visibleAreaLength, visibleAreaLength);
        }
    }

    public float VisibleAreaLength {
        get {
            return visibleAreaLength;
        }
        set {
            ContentLengthVisibleAreaLengthChange(contentLength, contentLength, visibleAreaLength, value);
        }
    }

    /// <summary>
    /// The setter moves the OnReshape subscription from the old layout to the new one, so only the
    /// current layout drives VisibleAreaLength.
    /// </summary>
    public tk2dUILayout BackgroundLayoutItem {
        get {
            return backgroundLayoutItem;
        }
        set {
            if (backgroundLayoutItem != value) {
                if (backgroundLayoutItem != null) {
                    backgroundLayoutItem.OnReshape -= LayoutReshaped;
                }

                backgroundLayoutItem = value;

                if (backgroundLayoutItem != null) {
                    backgroundLayoutItem.OnReshape += LayoutReshaped;
                }
            }
        }
    }

    public tk2dUILayoutContainer ContentLayoutContainer {
        get {
            return contentLayoutContainer;
        }
        set {
            if (contentLayoutContainer != value) {
                if (contentLayoutContainer != null) {
                    contentLayoutContainer.OnChangeContent -= ContentLayoutChangeCallback;
                }

                contentLayoutContainer = value;

                if (contentLayoutContainer != null) {
                    contentLayoutContainer.OnChangeContent += ContentLayoutChangeCallback;
                }
            }
        }	    
    }

    /// <summary>
    /// The target is stored on backgroundUIItem; without that item, reads give null and writes are
    /// dropped.
    /// </summary>
    public GameObject SendMessageTarget {
        get {
            if (backgroundUIItem != null) {
                return backgroundUIItem.sendMessageTarget;
            }
            else {
                return null;
            }
        }
        
        set {
            if (backgroundUIItem != null && backgroundUIItem.sendMessageTarget != value) {
                backgroundUIItem.sendMessageTarget = value;
            }
        }
    }
public float getPercent() {
				return percent;	
				}
        
    /// <summary>
    /// Reads are clamped to 0..1 because the swipe code writes percent directly and can push it
    /// outside that range.
    /// </summary>
    public float Value {
        get { 
            return Mathf.Clamp01(percent); 
        }
        set {
            // A changed value fires OnScroll and the SendMessage callback and cancels any press or
            // swipe by unsubscribing from input updates and re-enabling snapping. The scrollbar
            // and content position are resynced even when the value is unchanged.
            value = Mathf.Clamp(value, 0.0f, 1.0f);
            if (value != percent) {
                UnpressAllUIItemChildren();
                percent = value;
                if (OnScroll != null) {
                    OnScroll(this);
                }

                if (isBackgroundButtonDown || isSwipeScrollingInProgress) {
                    if (tk2dUIManager.Instance__NoCreate != null) {
                        tk2dUIManager.Instance.OnInputUpdate -= BackgroundOverUpdate;
						updatingSnap = true;
                    }
                    isBackgroundButtonDown = false;
                    isSwipeScrollingInProgress = false;
                }

                TargetOnScrollCallback();
            }

            if (scrollBar != null) {
                scrollBar.SetScrollPercentWithoutEvent(percent);
            }
            SetContentPosition();
        }
    }

    private float percent;

    /// <summary>
    /// Same clamping and repositioning as the Value setter, but fires no events and leaves press or
    /// swipe state alone.
    /// </summary>
    public void SetScrollPercentWithoutEvent(float newScrollPercent)
    {
        percent = Mathf.Clamp(newScrollPercent, 0.0f , 1.0f);
        UnpressAllUIItemChildren();

        if (scrollBar != null)
        {
            scrollBar.SetScrollPercentWithoutEvent(percent);
        }
        SetContentPosition();
    }
    
    /// <summary>
    /// Gathers mesh bounds of the container and its active descendants in the container's local
    /// space, then widens them to include the origin. The length is measured along the scroll axis.
    /// </summary>
    public float MeasureContentLength() {
        Vector3 maxV3 = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        Vector3 minV3 = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        
        Vector3[] minMaxWS = { minV3, maxV3 };
        Transform wsToParent = contentContainer.transform;
        
        GetRendererBoundsInChildren(wsToParent.worldToLocalMatrix, minMaxWS, wsToParent);
        
        // Both corners still at their sentinels means no mesh was found. The fallback of 0.9 of
        // the visible length is shorter than the view, so assigning it to ContentLength hides the
        // scrollbar.
        if (minMaxWS[0] != minV3 && minMaxWS[1] != maxV3) {
            minMaxWS[0] = Vector3.Min(minMaxWS[0], Vector3.zero);
            minMaxWS[1] = Vector3.Max(minMaxWS[1], Vector3.zero);
            if (scrollAxes == Axes.YAxis) {
                return minMaxWS[1].y - minMaxWS[0].y;
            }
            else {
                return minMaxWS[1].x - minMaxWS[0].x;
            }
        }

        Debug.LogError("Unable to measure content length");
        return VisibleAreaLength * 0.9f;
    }

    void OnEnable() {
        if (scrollBar != null) {
            scrollBar.OnScroll += ScrollBarMove;
        }

        if (backgroundUIItem != null) {
            backgroundUIItem.OnDown += BackgroundButtonDown;
            backgroundUIItem.OnRelease += BackgroundButtonRelease;
            backgroundUIItem.OnHoverOver += BackgroundButtonHoverOver;
            backgroundUIItem.OnHoverOut += BackgroundButtonHoverOut;
        }

        if (backgroundLayoutItem != null) {
            backgroundLayoutItem.OnReshape += LayoutReshaped;
        }

        if (contentLayoutContainer != null) {
            contentLayoutContainer.OnChangeContent += ContentLayoutChangeCallback;        
        }       
    }

    void OnDisable() {
        if (scrollBar != null) {
            scrollBar.OnScroll -= ScrollBarMove;
        }
        if (backgroundUIItem != null) {
            backgroundUIItem.OnDown -= BackgroundButtonDown;
            backgroundUIItem.OnRelease -= BackgroundButtonRelease;
            backgroundUIItem.OnHoverOver -= BackgroundButtonHoverOver;
            backgroundUIItem.OnHoverOut -= BackgroundButtonHoverOut;
        }
        // Handlers added while hovering or dragging live on the shared UI manager, so they are
        // removed here. Setting updatingSnap lets the content snap again once Update runs.
        if (isBackgroundButtonOver) {
            if (tk2dUIManager.Instance__NoCreate != null) {
                tk2dUIManager.Instance.OnScrollWheelChange -= BackgroundHoverOverScrollWheelChange;
            }
            isBackgroundButtonOver = false;
        }
        if (isBackgroundButtonDown || isSwipeScrollingInProgress) {
            if (tk2dUIManager.Instance__NoCreate != null) {
                tk2dUIManager.Instance.OnInputUpdate -= BackgroundOverUpdate;
				updatingSnap = true;
            }
            isBackgroundButtonDown = false;
            isSwipeScrollingInProgress = false;
        }

        if (backgroundLayoutItem != null) {
            backgroundLayoutItem.OnReshape -= LayoutReshaped;
        }

        if (contentLayoutContainer != null) {
			contentLayoutContainer.OnChangeContent -= ContentLayoutChangeCallback;        
		}		
        swipeCurrVelocity = 0f;
    }
    
    void Start() {
        UpdateScrollbarActiveState();
    }
    
    /// <summary>
    /// A positive wheel change scrolls up, through the scrollbar's fixed step or by lowering Value
    /// by 0.1, and a negative change scrolls the other way.
    /// </summary>
    void BackgroundHoverOverScrollWheelChange(float mouseWheelChange) {
    
        if (mouseWheelChange > 0.0f) {
			if(scrollBar) {
		        scrollBar.ScrollUpFixed();
			} else {
				 Value -= WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT;
			}
        }
        else if (mouseWheelChange < 0.0f) {
			 if(scrollBar) {
		        scrollBar.ScrollDownFixed();
			} else {
				 Value += WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT;
			}
        }
    }
    
    /// <summary>
    /// Dragging the scrollbar overrides any swipe in progress and releases a held background press.
    /// </summary>
    void ScrollBarMove(tk2dUIScrollbar scrollBar) {
        Value = scrollBar.Value;

        isSwipeScrollingInProgress = false;
        if (isBackgroundButtonDown) {
            BackgroundButtonRelease();
        }
    }
    
    /// <summary>
    /// The x component is negated both ways, so a positive offset x moves the content toward
    /// negative local x.
    /// </summary>
    private Vector3 ContentContainerOffset{
        get {
            return Vector3.Scale(new Vector3(-1, 1, 1), contentContainer.transform.localPosition);
        }
        set {
            contentContainer.transform.localPosition = Vector3.Scale(new Vector3(-1, 1, 1), value);
        }
    }

    void SetContentPosition() {
        Vector3 currPos = ContentContainerOffset;

        // The maximum scroll distance times the clamped percent, kept at zero or more. For
        // example, content 10, visible 4 and Value 0.5 give an offset of 3.
        float newVal = (contentLength - visibleAreaLength)*Value-0f;
        if (newVal <0f) {
			newVal = 0f;
		}

        if (scrollAxes == Axes.XAxis) {
            currPos.x = newVal;			
        }
        else if (scrollAxes == Axes.YAxis) {
            currPos.y = newVal;			
        }

        ContentContainerOffset = currPos;
    }
	
	
	public void setSnapPoints(int[] points) {
		snapPoints = points;
		
	}
	

    /// <summary>
    /// Writes an absolute offset, floored at 0, to the configured axis; the snap logic in Update
    /// passes x values here.
    /// </summary>
    void SetContentPositionOffset(float x) {
        Vector3 currPos = ContentContainerOffset;
		float newVal = x;
		
		if (newVal <0f) {
			newVal = 0f;
		}
		
        if (scrollAxes == Axes.XAxis) {
            currPos.x = newVal;
        }
        else if (scrollAxes == Axes.YAxis) {
            currPos.y = newVal;
        }

        ContentContainerOffset = currPos;
    }
    
    void BackgroundButtonDown() {
        if (allowSwipeScrolling) {
            if (contentLength > visibleAreaLength) {
                // Subscribes only at the start of an interaction, so a second down during a swipe
                // does not add the handler twice. Setting updatingSnap to false stops Update's
                // snap easing from fighting the drag.
                if (!isBackgroundButtonDown && !isSwipeScrollingInProgress) {
                    tk2dUIManager.Instance.OnInputUpdate += BackgroundOverUpdate;
					updatingSnap = false;
                }
                // The press and content start positions anchor the drag, since
                // UpdateSwipeScrollDestintationPosition measures every later drag from them.
                swipeScrollingPressDownStartLocalPos = transform.InverseTransformPoint(CalculateClickWorldPos(backgroundUIItem));
                swipePrevScrollingContentPressLocalPos = swipeScrollingPressDownStartLocalPos;
                swipeScrollingContentStartLocalPos = ContentContainerOffset;
                swipeScrollingContentDestLocalPos = swipeScrollingContentStartLocalPos;

                isBackgroundButtonDown = true;
                swipeCurrVelocity = 0f;
            }

        }
    }

    float getNearestObjectToSnap() {
		return 0f;
	}
	
    /// <summary>
    /// Runs once per UI input update while subscribed. It tracks the drag while the press is held,
    /// then animates a snap-back inside 0..(content - visible) after release.
    /// </summary>
    void BackgroundOverUpdate() {
        if (isBackgroundButtonDown) {
            UpdateSwipeScrollDestintationPosition();
        }

        if (isSwipeScrollingInProgress) {
            float newVal = percent;
            float newX = 0f;

            if (scrollAxes == Axes.XAxis) {
                newX = swipeScrollingContentDestLocalPos.x;
            }
            else if (scrollAxes == Axes.YAxis) {
                newX = swipeScrollingContentDestLocalPos.y;
            }

            float lowerEnd = 0f;
            float upperEnd = contentLength - visibleAreaLength;

            if (isBackgroundButtonDown) {
                if (newX < lowerEnd) {
                    // A rubber-band pull toward the range, sized by the overshoot over twice the
                    // visible length. For example, newX -2 with visible 4 becomes -1.75.
                    newX += -(newX - 0)/visibleAreaLength/2f;
                    if (newX > 0f) {
						newX = 0f;
					}
                }
                else if (newX > upperEnd) {
                    newX -= (newX - upperEnd) / visibleAreaLength/2f;
                    if (newX < upperEnd) {
						newX = upperEnd;
					}
					
                }

                if (scrollAxes == Axes.XAxis) {
                    swipeScrollingContentDestLocalPos.x = newX;
                }
                else if (scrollAxes == Axes.YAxis) {
                    swipeScrollingContentDestLocalPos.y = newX;
                }

                newVal = newX / (contentLength - visibleAreaLength);
            }
            else {
                // We're animating the "snap back" after the finger has been released.
                float snapBackThresholdDelta = visibleAreaLength * 0.001f;
                // Out of range, SmoothDamp eases toward the nearer end and ends once its velocity
                // falls below 0.1% of the visible length. Back inside the range, the handler
                // unsubscribes and hands control to the snap in Update.
                if ((newX < lowerEnd)  || (newX > upperEnd) ){
                    float target = (newX < lowerEnd) ? lowerEnd : upperEnd;
                    newX = Mathf.SmoothDamp( newX, target, ref snapBackVelocity, 0.05f, Mathf.Infinity, tk2dUITime.deltaTime);
                    if (Mathf.Abs(snapBackVelocity) < snapBackThresholdDelta) {
                        newX = target;
                        snapBackVelocity = 0f;
                    }

                    swipeCurrVelocity = 0f;
                }
                else {
                    isSwipeScrollingInProgress = false;
                    tk2dUIManager.Instance.OnInputUpdate -= BackgroundOverUpdate;
					updatingSnap = true;
                }

                if (scrollAxes == Axes.XAxis) {
                    swipeScrollingContentDestLocalPos.x = newX;
                }
                else if (scrollAxes == Axes.YAxis) {
                    swipeScrollingContentDestLocalPos.y = newX;
                }

                newVal = newX / (contentLength - visibleAreaLength);
            }

            if (newVal != percent) {
                percent = newVal;
                ContentContainerOffset = swipeScrollingContentDestLocalPos;

                if (OnScroll != null) {
                    OnScroll(this);
                }

                TargetOnScrollCallback();
            }

            // The bar is derived from the actual offset rather than percent, because updateLooping
            // may move the offset after percent is set.
            if (scrollBar != null) {
                float barVal = percent;
                if (scrollAxes == Axes.XAxis) {
                    barVal = ContentContainerOffset.x / (contentLength - visibleAreaLength);
                }
                else if (scrollAxes == Axes.YAxis) {
                    barVal = ContentContainerOffset.y / (contentLength - visibleAreaLength);
                }
                scrollBar.SetScrollPercentWithoutEvent(barVal);
            }
            updateLooping();
        }
    }
	
	/// <summary>
	/// If the x offset strays from half the content length by more than contentLength/3 -
	/// contentLength/8, it is shifted by contentLength/3 + 16.5 back toward the middle. For
	/// example, with length 240 the limit is 50, so x 180 becomes 83.5.
	/// </summary>
	private void updateLooping() {	
		float halfContentLength = contentLength / 2;
				
		if (Mathf.Abs(ContentContainerOffset.x - halfContentLength) > (contentLength / 3f) - contentLength / 8f) {
			ContentContainerOffset = new Vector3((ContentContainerOffset.x + (contentLength / 3f - -16.5f) * (ContentContainerOffset.x > halfContentLength ? -1f : 1f)), ContentContainerOffset.y, ContentContainerOffset.z);
		}
	}
	
    void UpdateSwipeScrollDestintationPosition() {
        Vector3 currDragPosition = transform.InverseTransformPoint(CalculateClickWorldPos(backgroundUIItem));
        // The x delta is negated to match the sign flip in ContentContainerOffset.
        Vector3 dragDelta = currDragPosition - swipeScrollingPressDownStartLocalPos;
        dragDelta.x *= -1f;

        float axisDragDelta = 0f;
        if (scrollAxes == Axes.XAxis)
        {
            axisDragDelta = dragDelta.x;
            swipeCurrVelocity = -(currDragPosition.x - swipePrevScrollingContentPressLocalPos.x);
        }
        else if (scrollAxes == Axes.YAxis)
        {
            axisDragDelta = dragDelta.y;
            swipeCurrVelocity = currDragPosition.y - swipePrevScrollingContentPressLocalPos.y;
        }

        // Crossing the threshold makes the press a swipe and has the UI manager clear presses on
        // the background item's children.
        if (!isSwipeScrollingInProgress && Mathf.Abs(axisDragDelta) > SWIPE_SCROLLING_FIRST_SCROLL_THRESHOLD) {
            isSwipeScrollingInProgress = true;
            tk2dUIManager.Instance.OverrideClearAllChildrenPresses(backgroundUIItem);
        }

        if (isSwipeScrollingInProgress) {
            // The destination is the content's start offset plus the drag. Only the scroll axis
            // follows the finger, and the other components stay at the current offset.
            Vector3 newDest = swipeScrollingContentStartLocalPos + dragDelta;
            newDest.z = ContentContainerOffset.z;
            if (scrollAxes == Axes.XAxis) {
                newDest.y = ContentContainerOffset.y;
            }
            else if (scrollAxes == Axes.YAxis) {
                newDest.x = ContentContainerOffset.x;
            }
            newDest.z = ContentContainerOffset.z;

            swipeScrollingContentDestLocalPos = newDest;
            swipePrevScrollingContentPressLocalPos = currDragPosition;
        }
    }
    
    void BackgroundButtonRelease() {
        if (allowSwipeScrolling) {
            // A tap that never became a swipe unsubscribes at once. During a swipe the handler
            // stays subscribed to run the snap-back and unsubscribes itself.
            if (isBackgroundButtonDown && !isSwipeScrollingInProgress) {
                tk2dUIManager.Instance.OnInputUpdate -= BackgroundOverUpdate;
				updatingSnap = true;
            }
            isBackgroundButtonDown = false;
        }        
    }

    /// <summary>
    /// The wheel handler is attached only while the pointer is over the background, and only once.
    /// </summary>
    void BackgroundButtonHoverOver() {
        if (allowScrollWheel) {
            if (!isBackgroundButtonOver) {
                tk2dUIManager.Instance.OnScrollWheelChange += BackgroundHoverOverScrollWheelChange;
            }
            isBackgroundButtonOver = true;
        }
    }

    void BackgroundButtonHoverOut() {
        if (isBackgroundButtonOver) {
            tk2dUIManager.Instance.OnScrollWheelChange -= BackgroundHoverOverScrollWheelChange;
        }
        isBackgroundButtonOver = false;
    }

    Vector3 CalculateClickWorldPos(tk2dUIItem btn) {
        Vector2 pos = btn.Touch.position;
        
        Camera cam = tk2dUIManager.Instance.GetUICameraForControl(gameObject);
        // The depth passed is the camera-to-button z distance, so the touch is projected onto the
        // button's plane; z is then set to the button's z.
        Vector3 worldPos = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, btn.transform.position.z - cam.transform.position.z));
        worldPos.z = btn.transform.position.z;

        return worldPos;
    }

    void UpdateScrollbarActiveState() {
        // The scrollbar is shown only when the content is longer than the visible area, and is
        // toggled only when its state differs.
        bool showScrollbar = (contentLength > visibleAreaLength);
        if (scrollBar != null && scrollBar.gameObject.activeSelf != showScrollbar) {
            tk2dUIBaseItemControl.ChangeGameObjectActiveState(scrollBar.gameObject, showScrollbar);
        }
    }

    private void ContentLengthVisibleAreaLengthChange(float prevContentLength, float newContentLength, float prevVisibleAreaLength, float newVisibleAreaLength) {
        float newPercent;
    
		// Keeps the absolute scrolled distance when lengths change. For example, 10/4 at 0.5 is 3
		// units, and new lengths 16/4 give 3/12 = 0.25. A zero new range resets to 0.
		if (newContentLength-newVisibleAreaLength != 0f) {
			newPercent = ((prevContentLength - prevVisibleAreaLength) * Value) / (newContentLength - newVisibleAreaLength);
		}
		else {
			newPercent = 0;
		}
        
        contentLength = newContentLength;
        visibleAreaLength = newVisibleAreaLength;

        UpdateScrollbarActiveState();
        Value = newPercent;
    }
    
    private void UnpressAllUIItemChildren() {
    }
    
    /// <summary>
    /// RequireReceiver makes Unity log an error if the target has no method of that name.
    /// </summary>
    private void TargetOnScrollCallback() {
        if (SendMessageTarget != null && SendMessageOnScrollMethodName.Length > 0) {
            SendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this, SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// Sign patterns for the eight corners of a box, scaled by the mesh extents.
    /// </summary>
    private static readonly Vector3[] boxExtents = {
                                                       new Vector3(-1, -1, -1), new Vector3(1, -1, -1), new Vector3(-1, 1, -1), new Vector3(1, 1, -1),
                                                       new Vector3(-1, -1, 1), new Vector3(1, -1, 1), new Vector3(-1, 1, 1), new Vector3(1, 1, 1) };
    static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, Transform t) {
        var mf = t.GetComponent<MeshFilter>();
        if (mf != null && mf.sharedMesh != null) {
            Bounds meshBounds = mf.sharedMesh.bounds;
            // Maps mesh-local points into the root's local space. Children are visited only when
            // activeSelf is true; the root itself is always visited.
            Matrix4x4 relativeMatrix = rootWorldToLocal * t.localToWorldMatrix;
            for (int i = 0; i < 8; ++i) {
                Vector3 localPos = meshBounds.center + Vector3.Scale(meshBounds.extents, boxExtents[i]);
                Vector3 transformedPos = relativeMatrix.MultiplyPoint(localPos);
                minMax[0] = Vector3.Min(minMax[0], transformedPos);
                minMax[1] = Vector3.Max(minMax[1], transformedPos);
            }
        }
        int numChildren = t.childCount;
        for (int i = 0; i < numChildren; ++i) {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf) {
                GetRendererBoundsInChildren(rootWorldToLocal, minMax, child);
            }
        }
    }

    private void LayoutReshaped(Vector3 dMin, Vector3 dMax) {
        // The change in size along the scroll axis is added to the visible length, which also
        // recomputes the percent.
        VisibleAreaLength += (scrollAxes == Axes.XAxis ? (dMax.x - dMin.x) : (dMax.y - dMin.y));
    }
    
    private void ContentLayoutChangeCallback() {
        if (contentLayoutContainer != null) {
            Vector2 innerSize = contentLayoutContainer.GetInnerSize();
            ContentLength = (scrollAxes == Axes.XAxis ? innerSize.x : innerSize.y);
        }
    }
		
	
	
	
	
	/// <summary>
	/// True while Update is easing the x offset to a snap point; false during a press or swipe.
	/// </summary>
	private bool updatingSnap = true;
	int[] snap = new int[2];
	/// <summary>
	/// Needs at least one snap point. Each point's position in view is valX + point; the point
	/// closest to half the collider width wins, and its value and index are returned. For example,
	/// width 200, valX -50 and points 0,150,300 give distances 150,0,150, so index 1 wins.
	/// </summary>
	int[] getClosestSnapPoint(float valX) {
		int[] result = new int[2];
		
		int min = -1;
		float tmp = 100000000;
		
		float distToMid = (GetComponent<Collider>().bounds.size.x)/2f;
		
		for (int i = 0;i<snapPoints.Length;i++) {
			float iterPos = valX+snapPoints[i];
			
			float distToMidIter = Mathf.Abs(distToMid - (iterPos));
			if (distToMidIter < tmp) {
				tmp = distToMidIter;
				min = i;
				
			}
		}
		
		
		result[0] = snapPoints[min];
		result[1] = min;

		
		
		return result;
	}
	
	public void setItemsInScroll(tk2dUIItem[] _items) {
		itemsInScroll = _items;
		
		// Caches one sliced sprite per item, in item order, for resizeCenteredIcon; indexes match
		// snapPoints.
		spritesInScroll = new tk2dSlicedSprite[itemsInScroll.Length];
		for (int i = 0;i<itemsInScroll.Length;i++) {
			spritesInScroll[i] = itemsInScroll[i].GetComponentInChildren<tk2dSlicedSprite>();
		}
 	}
	tk2dUIItem[] itemsInScroll;
	tk2dSlicedSprite[] spritesInScroll;
	int itemsSpace;
	public void setItemsSpace(int space) {
		itemsSpace = space;
		maxSnapping = space;
	}
	SwipeButtonListDelegate _delegate;
	public void setDelegate(SwipeButtonListDelegate sbld) {
		_delegate = sbld;
	}
	
	float maxSnapping;
	int[] snapPoints;
	/// <summary>
	/// Needs setItemsInScroll and setSnapPoints called first, with a snap point for each sprite.
	/// Sprites within half a collider width of the centre scale to 1.3*(1-dist/half), applied only
	/// above 1. For example, half 100 and dist 10 give 1.17; the rest reset to 1.
	/// </summary>
	void resizeCenteredIcon() {
		float centerObj = GetComponent<Collider>().bounds.size.x/2f;
		
		for (int i = 0;i<spritesInScroll.Length;i++) {
			
			spritesInScroll[i].scale = new Vector3(1f,1f,1f);
			float d = -ContentContainerOffset.x + snapPoints[i];
			float dist = Mathf.Abs(centerObj - d);
			if (dist < centerObj) {
				float perc = dist / (centerObj);
				if (1.3f * (1f-perc) > 1f) {
				spritesInScroll[i].scale = new Vector3(1.3f*(1f-perc), 1.3f*(1f-perc),spritesInScroll[i].scale.z);
				}
			}
		}
		
	}
	
	void Update() {
		resizeCenteredIcon();
	
		if (updatingSnap) {
			if (forceSnapPoint == null) {
				// A forced target from the swipe buttons takes priority over the nearest point.
				snap = getClosestSnapPoint(-ContentContainerOffset.x);
			}
			else { snap = forceSnapPoint; }
			int index = snap[1];
			// The offset that puts this snap point at the collider's centre. In the earlier
			// example, 150 - 100 = 50.
			float centerCam = snap[0] - GetComponent<Collider>().bounds.size.x/2f;
			// Moves 17*deltaTime of the remaining gap each frame, so it approaches the target
			// without a fixed duration.
			SetContentPositionOffset(  Mathf.Lerp(ContentContainerOffset.x, centerCam , Time.deltaTime * 17f));
			
			
			
			
			// Within 2 units the offset is set exactly and the delegate is told which item is
			// centred. A forced snap re-enables the force buttons, and swiping is re-enabled
			// unless disableSwipeScrolling is set.
			if (Mathf.Abs(ContentContainerOffset.x - centerCam) < 2f) {
				updatingSnap = false;
				
				bool isForce = false;
				if (forceSnapPoint != null) {
					isForce = true;
				}
				forceSnapPoint = null;
				
				ContentContainerOffset = new Vector3(centerCam, ContentContainerOffset.y, ContentContainerOffset.z);
				
				if (_delegate != null) {
				_delegate.listDidSnapToItem(itemsInScroll[index]);
				}
				if (isForce) {
		updateLooping();			
               allowForceButtons = true;
				}
				if (!disableSwipeScrolling) {
               allowSwipeScrolling = true;
				}
			}
		}


	}
	
	
	
	/// <summary>
	/// When non-null, the [point value, index] pair Update snaps to instead of the nearest point;
	/// cleared when that snap finishes.
	/// </summary>
	int[] forceSnapPoint;
	public void forceLeftSwipe() {
		// This call comes before the allowForceButtons check, so it runs even when the request is
		// ignored.
		X.playSound(hangarScript.instance.clipTabSwitch, 1.0f);
		if (!allowForceButtons) {
			return;
		}
		// Looks up the point nearest to a view shifted by half the collider width and snaps there.
		// allowForceButtons stays false until that snap completes.
		forceSnapPoint = getClosestSnapPoint(-ContentContainerOffset.x + (GetComponent<Collider>().bounds.size.x/2f) );
		updatingSnap = true;				
		allowForceButtons = false;

	}	

	public void forceRightSwipe() {
		X.playSound(hangarScript.instance.clipTabSwitch, 1.0f);
		if (!allowForceButtons) {
			return;
		}
		// Same as forceLeftSwipe, with the view shifted half a width the other way.
		forceSnapPoint = getClosestSnapPoint(-ContentContainerOffset.x - (GetComponent<Collider>().bounds.size.x/2f) );
		
		updatingSnap = true;
		allowForceButtons = false;
		
	}
}
