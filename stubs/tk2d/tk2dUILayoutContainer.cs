// Stand-in for 2D Toolkit's tk2dUILayoutContainer: a layout holding other items; GetInnerSize measures the colliders
// of what it holds. OnChangeContent would tell that its content changed, but nothing in the game changes it.
using System;
using UnityEngine;

public class tk2dUILayoutContainer : tk2dUILayout
{
	public event Action OnChangeContent;

	public Vector2 GetInnerSize()
	{
		Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
		foreach (Transform child in transform)
			foreach (Collider c in child.GetComponentsInChildren<Collider>())
			{
				Bounds b = c.bounds;
				min = Vector3.Min(min, b.center - b.extents);
				max = Vector3.Max(max, b.center + b.extents);
			}
		return min.x > max.x ? Vector2.zero : (Vector2)(max - min);
	}
}
