/*
 * Keeps a shadow glued to its parent enemy's position every frame, while holding the tilted
 * rotation captured once in Start so it never turns with the enemy.
 */
using UnityEngine;

public class enemy_shadow : MonoBehaviour
{
	private Transform _trnasofm;
	private Transform _enemy_trnasofm;
	private Quaternion _null_rot;
	
	// Use this for initialization
	void Start()
	{
		_trnasofm = transform;
		_enemy_trnasofm = _trnasofm.parent.transform;
		_trnasofm.eulerAngles = new Vector3(105,0,0);
		_null_rot = _trnasofm.rotation;
	}
	
	// Update is called once per frame
	void Update()
	{
		_trnasofm.position = _enemy_trnasofm.position;
		_trnasofm.rotation = _null_rot;
	}
}
