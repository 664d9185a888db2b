/*
 * Deactivates its object at start when the camera script reports low quality.
 */
using UnityEngine;

public class disable_when_low : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if (CommonScript.Instance.camScript.LOW_QUALITY){
			gameObject.SetActive(false);
		}
	}
	
}
