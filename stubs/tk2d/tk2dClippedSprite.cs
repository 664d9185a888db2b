// Stand-in for 2D Toolkit's tk2dClippedSprite: a sprite showing only the part inside ClipRect (in 0..1 of the sprite).
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}
