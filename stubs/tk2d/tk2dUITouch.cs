// Stand-in for 2D Toolkit's tk2dUITouch: the touch (or mouse) pressing a UI item, as far as the game reads it.
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
}
