/*
 * Each frame, copies the player's world position onto this object, after caching both transforms
 * once in Start from CommonScript.
 */
using UnityEngine;

public class player_shadow : MonoBehaviour {
	private Transform _trnasofm;
	private Transform _player_trnasofm;
	
	// Use this for initialization
	void Start () 
	{
		_trnasofm = transform;
		_player_trnasofm = CommonScript.Instance.player.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		_trnasofm.position = _player_trnasofm.position;
	}
}
