// Stand-in for 2D Toolkit's tk2dUIScrollableArea (vertical, as the game uses it): a scroll position from 0 to 1
// that lifts contentContainer by that share of (ContentLength - VisibleAreaLength); it keeps its scrollbar in step
// and follows the scrollbar when that is moved.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public tk2dUIScrollbar scrollBar;
	[SerializeField] float contentLength = 1f;
	[SerializeField] float visibleAreaLength = 1f;
	float percent;

	public float Value { get { return percent; } }

	public float ContentLength
	{
		get { return contentLength; }
		set { contentLength = value; SetContentPosition(); }
	}

	public float VisibleAreaLength
	{
		get { return visibleAreaLength; }
		set { visibleAreaLength = value; SetContentPosition(); }
	}

	public void SetScrollPercentWithoutEvent(float newScrollPercent)
	{
		percent = Mathf.Clamp01(newScrollPercent);
		if (scrollBar != null) scrollBar.SetScrollPercentWithoutEvent(percent);
		SetContentPosition();
	}

	void SetContentPosition()
	{
		if (contentContainer == null) return;
		Vector3 p = contentContainer.transform.localPosition;
		p.y = Mathf.Max(0f, contentLength - visibleAreaLength) * percent;
		contentContainer.transform.localPosition = p;
	}

	void OnEnable() { if (scrollBar != null) scrollBar.OnScroll += ScrollBarMoved; }
	void OnDisable() { if (scrollBar != null) scrollBar.OnScroll -= ScrollBarMoved; }
	void ScrollBarMoved(tk2dUIScrollbar bar) { SetScrollPercentWithoutEvent(bar.Value); }
}
