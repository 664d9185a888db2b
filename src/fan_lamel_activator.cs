/*
 * Turns a fan blade's 2D collider on only while its X angle is within 30 degrees of zero, and
 * plays a sound as it switches on, with volume falling linearly with Z distance from the camera.
 */
using UnityEngine;

public class fan_lamel_activator : MonoBehaviour {
private Transform _transform;
private GameObject _2Dcollider;
private Vector3 euler;
private float soundRange = 10000f;
	// Use this for initialization
	void Start () {
	}
	
	void Awake () {
		_transform = transform;
		_2Dcollider = _transform.FindChild("2D_collider").gameObject;
	}
	void Update () {
		euler = _transform.eulerAngles;
		
		// eulerAngles reports 0 to 360, so the window is split into 330-360 and 0-30. Distance is
		// capped at 10000, so 2500 away gives volume 0.75 and 20000 gives 0.
		if (((euler.x >= 330)&&(euler.x <= 360))||((euler.x >= 0)&&(euler.x <= 30))){
			if (!_2Dcollider.activeInHierarchy){

				float distance = Mathf.Abs(CommonScript.Instance.camScript.transform.position.z - _transform.position.z);
                
				if (distance > soundRange) distance = soundRange;
				gameObject.GetComponent<AudioSource>().volume = (soundRange - distance)/soundRange;
				gameObject.GetComponent<AudioSource>().Play();
				_2Dcollider.SetActive(true);
			}
		}else {
			if (_2Dcollider.activeInHierarchy) _2Dcollider.SetActive(false);
		}
	}		 
}
