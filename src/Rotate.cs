/*
 * Turns its object by rotation degrees per second about its local x, y and z, in game time, so a
 * zero game time scale stops it (the boss's ring and center ramp their rotation up and down).
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public Vector3 rotation;
	private Transform _transform;

	void Awake () {
		_transform = transform;
	}

	void Update () {
		float delta = Time.deltaTime * CommonScript.Instance.gameTimeScale;
		_transform.Rotate(rotation.x * delta, rotation.y * delta, rotation.z * delta);
	}
}
