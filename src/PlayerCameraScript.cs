/*
 * Links the shop camera's animation events to menuMainScript: animationStart flips randomShip
 * between shown and hidden, and animationEnd clears changeCameraToShop.
 */
using UnityEngine;

public class PlayerCameraScript : MonoBehaviour {
	
	public GameObject mainObject;
	menuMainScript menuScript;
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Cached here for animationEnd; animationStart looks the component up again on each call.
	/// </summary>
	void Awake(){
		menuScript = mainObject.GetComponent<menuMainScript>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void animationEnd(){
		menuScript.changeCameraToShop = false;
	}
	public void animationStart(){
		if(mainObject.GetComponent<menuMainScript>().randomShip.activeInHierarchy){
			mainObject.GetComponent<menuMainScript>().randomShip.SetActive(false);
		}else{
			mainObject.GetComponent<menuMainScript>().randomShip.SetActive(true);
		}
	}
}
