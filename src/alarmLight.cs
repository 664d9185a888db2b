using UnityEngine;

public class alarmLight : MonoBehaviour {
	
	Transform _transform;
	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {

		_transform.Rotate(0,300 * CommonScript.Instance.gameTimeScale * Time.deltaTime,0);
		
	}
}
