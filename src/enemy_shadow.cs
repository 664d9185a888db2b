/*
 * Keeps a shadow glued to its parent enemy's position every frame, while holding the tilted
 * rotation captured once in Start so it never turns with the enemy.
 */
using UnityEngine;

public class enemy_shadow : MonoBehaviour
{
	private Transform _transform;
	private Transform _enemy_transform;
	private Quaternion _null_rot;
	
	// Use this for initialization
	void Start()
	{
		_transform = transform;
		_enemy_transform = _transform.parent.transform;
		_transform.eulerAngles = new Vector3(105,0,0);
		_null_rot = _transform.rotation;
	}
	
	// Update is called once per frame
	void Update()
	{
		_transform.position = _enemy_transform.position;
		_transform.rotation = _null_rot;
	}
}
