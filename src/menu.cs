/*
 * Scales the menu and play sprites to the screen against a 720 by 1280 reference, then places them
 * at (0, screen height) and (half screen width, 0).
 */
using UnityEngine;

public class menu : MonoBehaviour {

	public tk2dSprite playSpr;
    private tk2dSprite menuSpr;

    private float ratioW;
   	private float ratioH;

	public menu() {}

	// Use this for initialization
	void Start () {
	}

    void Awake()
    {
        menuSpr = gameObject.GetComponent<tk2dSprite>();
        // Example: a 1080 by 1920 screen gives a ratio of 1.5 on both axes.
        ratioW = Screen.width / 720f;
        ratioH = Screen.height / 1280f;
        menuSpr.scale = new Vector3(ratioW, ratioH, 1);
        playSpr.scale = new Vector3(ratioW, ratioH, 1);
		menuSpr.transform.position = new Vector3(0, Screen.height, menuSpr.transform.position.z);
		playSpr.transform.position = new Vector3(Screen.width / 2f, 0, playSpr.transform.position.z);
    }
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{   
			
		}
    }
}
