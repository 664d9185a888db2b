// Stand-in for 2D Toolkit's tk2dUIScrollbar: a scroll position from 0 to 1; setting Value raises OnScroll, the fixed
// steps move it by a tenth. scrollBarLength is the length the thumb travels.
using System;
using UnityEngine;

public class tk2dUIScrollbar : tk2dUIBaseItemControl
{
	const float FixedStep = 0.1f;

	public float scrollBarLength;
	float percent;

	public event Action<tk2dUIScrollbar> OnScroll;

	public float Value
	{
		get { return percent; }
		set
		{
			value = Mathf.Clamp01(value);
			if (value == percent) return;
			percent = value;
			if (OnScroll != null) OnScroll(this);
		}
	}

	public void SetScrollPercentWithoutEvent(float newScrollPercent) { percent = Mathf.Clamp01(newScrollPercent); }

	public void ScrollUpFixed() { Value -= FixedStep; }

	public void ScrollDownFixed() { Value += FixedStep; }
}
