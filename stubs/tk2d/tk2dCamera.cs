// Stand-in for 2D Toolkit's tk2dCamera: marks an object whose Camera draws the 2D layers; while enabled it is listed
// for tk2dUIManager.GetUICameraForControl. The game itself only reaches the object and its Camera through it.
using System.Collections.Generic;
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	internal static readonly List<tk2dCamera> enabledCameras = new List<tk2dCamera>();

	void OnEnable() { enabledCameras.Add(this); }
	void OnDisable() { enabledCameras.Remove(this); }
}
