// Stand-in for 2D Toolkit's tk2dSlicedSprite: a sprite stretched to dimensions, with borders given as fractions
// of the sprite's size.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
	public float borderLeft, borderRight, borderTop, borderBottom;
}
