/*
 * Sends asteroids at the player: every interval seconds of game time it sends one from its own
 * position, shifted by up to spawnWidth along x, with a random size from scaleRange and speed from
 * speedRange (asteroid.setValues). An asteroid is its prefab's parent object (with MotionScript) over
 * the asteroid; one that has flown past the player and switched itself off is sent again, else a new
 * one is made.
 */
using UnityEngine;
using System.Collections.Generic;

public class AsteroidGenerator : MonoBehaviour {

	public GameObject asteroidPrefab;
	public float interval = 1f;
	public float spawnWidth = 3000f;
	public Vector2 scaleRange = new Vector2(0.5f, 2f);
	public Vector2 speedRange = new Vector2(2f, 5f);

	private List<GameObject> asteroids = new List<GameObject>();
	private float time;
	private Transform _transform;

	void Awake () {
		_transform = transform;
	}

	void Update () {
		time += CommonScript.Instance.scaledDelta;
		if (time < interval) {
			return;
		}
		time = 0;

		Vector3 position = new Vector3(_transform.position.x + Random.Range(-spawnWidth, spawnWidth), _transform.position.y, _transform.position.z);
		GameObject asteroidObject = asteroids.Find(a => !a.activeSelf);
		if (asteroidObject == null) {
			asteroidObject = (GameObject)Instantiate(asteroidPrefab, position, Quaternion.identity);
			asteroidObject.SetActive(false);
			asteroids.Add(asteroidObject);
		}
		float scale = Random.Range(scaleRange.x, scaleRange.y);
		asteroidObject.transform.localScale = new Vector3(scale, scale, scale);
		asteroidObject.transform.position = position;
		asteroidObject.SetActive(true);
		asteroidObject.GetComponentInChildren<asteroid>().setValues(Random.Range(speedRange.x, speedRange.y));
	}
}
