/*
 * Collects the direct children once in Awake. Each time the object is enabled, every child's
 * Animation plays a randomly indexed clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyAnimationManager : MonoBehaviour
{
	List <GameObject> children;

	void Awake ()
	{
		children = new List<GameObject> ();
		children.Clear ();
		foreach (Transform child in gameObject.transform) {
			children.Add (child.gameObject);
		}

	}

	void OnEnable ()
	{
		if (children.Count > 0) {
			for (int i = 0; i < children.Count; i++) {
				int r = Random.Range (0, children [0].GetComponent<Animation> ().GetClipCount ());
				children [i].GetComponent<Animation> ().Play (GetClipByIndex (r, children [i]).name);
			}
		}
	}

	/// <summary>
	/// Walks the Animation's states in enumeration order and returns the clip at that position, or
	/// null when there are fewer states.
	/// </summary>
	AnimationClip GetClipByIndex (int index, GameObject obj)
	{
		int counter = 0;
		foreach (AnimationState state in obj.GetComponent<Animation>()) {
			if (index == counter) {
				return state.clip;
			}
			counter ++;
		}
		return null;
	}

	void Update ()
	{
	}
}
