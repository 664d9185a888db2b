/*
 * Lines up main menu items at start: the credits item and the settings and instructions buttons go
 * to a y of Screen.height divided by X.i.ratioW, and the upper button goes 50 units below the
 * credits item. Only y changes; x and z stay as placed.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour {
	
	public GameObject upperButton;
	public GameObject settingsButton;
	public GameObject instructionsButton;
	
	public tk2dSlicedSprite upperButtonSprite;
	public tk2dSlicedSprite settingsButtonSprite;
	public tk2dSlicedSprite instructionButtonSprite;

    public GameObject creditsItem;
	
	// Use this for initialization
	void Start () {
        creditsItem.transform.position = new Vector3(creditsItem.transform.position.x, Screen.height / X.i.ratioW, creditsItem.transform.position.z);

        upperButton.transform.position = new Vector3(upperButton.transform.position.x, creditsItem.transform.position.y - 50, upperButton.transform.position.z);
        settingsButton.transform.position = new Vector3(settingsButton.transform.position.x, Screen.height / X.i.ratioW, settingsButton.transform.position.z);
        instructionsButton.transform.position = new Vector3(instructionsButton.transform.position.x, Screen.height / X.i.ratioW, instructionsButton.transform.position.z);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
