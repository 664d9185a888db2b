/*
 * Builds the level's segments while the level runs. levelOrder gives the prefab level each level is
 * built from (levels past the last start again from the first); that prefab level's segments are the
 * children of prefabLevels[prefabLevel], in flight order, each segmentLength long. The generator lays
 * them one after another from its own position on, building the next while the end of the track lies
 * nearer than buildDistance; each segment scrolls towards the player with the level's speed (cityScript)
 * and is removed once its end has passed removeDistance behind the player.
 * levelMusic gives the Common's AudioSource that plays each level's music, levelEndDialog the story
 * dialog shown at each level's end (0: none).
 */
using UnityEngine;
using System.Collections.Generic;

public class SegmentGenerator : MonoBehaviour {

	public int[] levelOrder;
	public int[] levelMusic;
	public int[] levelEndDialog;
	public GameObject[] prefabLevels;
	public float segmentLength = 10000;
	public float buildDistance = 30000;
	public float removeDistance = 20000;

	[HideInInspector]
	public int prefabLevel;

	private Transform _transform;
	private Transform level;
	private int nextSegment;
	private List<Transform> segments = new List<Transform>();

	void Awake () {
		_transform = transform;
		prefabLevel = levelOrder[X.i.Level % levelOrder.Length];
		level = prefabLevels[prefabLevel].transform;
	}

	void Update () {
		if (segments.Count > 0 && segments[0].position.z + segmentLength < -removeDistance) {
			Destroy(segments[0].gameObject);
			segments.RemoveAt(0);
		}

		float trackEnd = segments.Count > 0 ? segments[segments.Count - 1].position.z + segmentLength : _transform.position.z;
		if (nextSegment < level.childCount && trackEnd < buildDistance) {
			GameObject segment = (GameObject)Instantiate(level.GetChild(nextSegment).gameObject, new Vector3(_transform.position.x, _transform.position.y, trackEnd), Quaternion.identity);
			segment.AddComponent<cityScript>();
			segments.Add(segment.transform);
			nextSegment++;
		}
	}
}
