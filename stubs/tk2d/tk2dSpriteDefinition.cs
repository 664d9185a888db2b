// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection, its name and its bounds in local units.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Bounds bounds;

	public Bounds GetBounds() { return bounds; }
}
