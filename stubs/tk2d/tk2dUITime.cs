// Stand-in for 2D Toolkit's tk2dUITime: the UI's frame time, which ignores Time.timeScale (0 while time stands still).
using UnityEngine;

public static class tk2dUITime
{
	public static float deltaTime { get { return Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f; } }
}
