/*
 * Sets whether the player's guns are active once the main camera passes this object's Z position,
 * then deactivates itself so this happens only once.
 */
using UnityEngine;

public class gunManager : MonoBehaviour {
private PlayerScript playerScript;
public bool active = true;

	// Use this for initialization
	void Start () {
		playerScript = CommonScript.Instance.playerScript;
	}
	

	void Awake () {
	}

	
	// Update is called once per frame
	void Update () {
		if (Camera.main.transform.position.z > transform.position.z){
			playerScript.activeGuns = active;
			Destroy ();
		}
	}

	void Destroy (){
		gameObject.SetActive (false);
	}
}
