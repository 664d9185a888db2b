/*
 * Spins the object about Y at speed degrees per second, times the game time scale, so a zero scale
 * stops it.
 */
using UnityEngine;


public class fanScript : MonoBehaviour {
private Transform _transform;
public float speed;
	void Start () {
		_transform = transform;
	}

	// Update is called once per frame
	void Update () {
		_transform.Rotate(0,speed*Time.deltaTime*CommonScript.Instance.gameTimeScale,0);
	}
}
