/*
 * Spins this object about its Z axis by speed degrees per second, multiplied by CommonScript's
 * shared game time scale.
 */
using UnityEngine;

public class segmentRotation : MonoBehaviour {

	private Transform _transform;
	public float speed = 1f;
	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		_transform.Rotate(0, 0, speed * CommonScript.Instance.gameTimeScale  * Time.deltaTime);
	}
}
