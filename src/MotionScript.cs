/*
 * Moves its object through the world by speed units per second of game time (an asteroid's parent
 * gets its speed from asteroid.setValues).
 */
using UnityEngine;

public class MotionScript : MonoBehaviour {

	public Vector3 speed;
	private Transform _transform;

	void Awake () {
		_transform = transform;
	}

	void Update () {
		float delta = CommonScript.Instance.scaledDelta;
		_transform.position = new Vector3(_transform.position.x + speed.x * delta, _transform.position.y + speed.y * delta, _transform.position.z + speed.z * delta);
	}
}
