/*
 * When this renderer is no longer visible, destroys every child of its parent, itself included,
 * and then its own object.
 */
using UnityEngine;

public class DestroyWhenInvisible : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}

	void OnBecameInvisible ()
	{
		Destroy ();
	}

	void Destroy ()
	{
		if (transform.parent) {
			foreach (Transform child in transform.parent) {
				Destroy (child.gameObject);
			}
		}
		Destroy (gameObject);
		Destroy (this);
	}

    
}
