/*
 * Scrolls the object along negative z every frame by CommonScript's speed times scaledDelta times
 * 60, leaving x and y unchanged.
 */
using UnityEngine;

public class cityScript : MonoBehaviour 
{
	private Transform _transform;
	private Vector3 newPos;
	
	private CommonScript			_cmn;
	
	private float speed = 1;
	
	void Start () 
	{
		_cmn = CommonScript.Instance;
	
		_transform = gameObject.transform;
		newPos = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z);

	}
	
	void Update () 
	{
		_transform.position = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z - _cmn.speed * _cmn.scaledDelta * 60f);
	}
}
