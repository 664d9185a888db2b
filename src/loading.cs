/*
 * Lays out a loading screen. Awake scales the text by ratioW, stretches the background to the
 * screen size in pixels at the origin, and centres the text horizontally a sixth of the way up the
 * screen.
 */
using UnityEngine;

public class loading : MonoBehaviour {
[HideInInspector] 
public int progress;
private GameObject txt_loading;
private GameObject bg;

	// Use this for initialization
	void Start () {

	}	
	void Awake () {
		txt_loading = transform.FindChild("loading_txt").gameObject;
		bg = transform.FindChild("bg").gameObject;

		txt_loading.transform.localScale = new Vector3(txt_loading.transform.localScale.x * CommonScript.Instance.ratioW, txt_loading.transform.localScale.y * CommonScript.Instance.ratioW, txt_loading.transform.localScale.z);
		bg.transform.localScale = new Vector3(1, 1, 1);
		bg.transform.position = new Vector3(0, 0, bg.transform.position.z);
		// On a 1920x1080 screen the text sits at 960, 180, keeping its own Z.
		txt_loading.transform.position = new Vector3(Screen.width/2f, Screen.height/6f, txt_loading.transform.position.z);
    	bg.GetComponent<tk2dSprite>().scale = new Vector3(Screen.width, Screen.height, 1);

    	txt_loading.GetComponent<tk2dTextMesh>().text = "LOADING...";
	}
	// Update is called once per frame
	void Update () {
	}
}
