/*
 * Each frame, copies the player's world position onto this object, after caching both transforms
 * once in Start from CommonScript.
 */
using UnityEngine;

public class player_shadow : MonoBehaviour {
	private Transform _transform;
	private Transform _player_transform;
	
	// Use this for initialization
	void Start () 
	{
		_transform = transform;
		_player_transform = CommonScript.Instance.player.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		_transform.position = _player_transform.position;
	}
}
