// Stand-in for 2D Toolkit's tk2dUILayout: a resizable UI layout; OnReshape would tell the change of its corners, but
// nothing in the game reshapes one.
using System;
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
	public event Action<Vector3, Vector3> OnReshape;
}
