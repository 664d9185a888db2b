/*
 * Lets an enemy's model hover inside its ship: the model bobs up and down about where it started,
 * amplitude units at frequency cycles per second of game time. A destroyed enemy's model loses this
 * script and falls with CorpseMotionScript instead.
 */
using UnityEngine;

public class enemyMotionScript : MonoBehaviour {

	private float amplitude = 20f;
	private float frequency = 0.5f;
	private float phase;
	private Vector3 startPosition;
	private Transform _transform;

	void Awake () {
		_transform = transform;
		startPosition = _transform.localPosition;
		phase = Random.Range(0f, 1f);
	}

	void Update () {
		phase += CommonScript.Instance.scaledDelta * frequency;
		_transform.localPosition = new Vector3(startPosition.x, startPosition.y + amplitude * Mathf.Sin(phase * 2f * Mathf.PI), startPosition.z);
	}
}
