/*
 * Shows the game-over screen. Awake scales the buttons and title by ratioW, lays them out in
 * screen pixels and stretches the background over the screen. Each enable hides the buttons and
 * makes the background transparent; Update fades its alpha back up by one per second, then shows
 * both buttons and starts the screen's music. continueGame resets both time scales to 1 and hands
 * control back to the player, while mainMenu loads first_scene.
 */
using UnityEngine;

public class gameOver : MonoBehaviour {
private GameObject btn_mainMenu;
private GameObject btn_continue;
private GameObject txt_game_over;
private GameObject bg;
private tk2dSprite bgSprite;
private Color bgColor;

private CommonScript _cmn;

	// Use this for initialization
	void Start () {
	
	}
	void Awake () {
	_cmn = CommonScript.Instance;
	btn_continue = transform.FindChild("continue").gameObject;
	btn_mainMenu = transform.FindChild("mainMenu").gameObject;
	txt_game_over = transform.FindChild("game_over_txt").gameObject;
	bg = transform.FindChild("bg").gameObject;
	bgSprite = bg.GetComponent<tk2dSprite>();
	bgColor = bgSprite.color;

	  btn_continue.transform.localScale = new Vector3(btn_continue.transform.localScale.x * _cmn.ratioW, btn_continue.transform.localScale.y * _cmn.ratioW, btn_continue.transform.localScale.z);
	  btn_mainMenu.transform.localScale = new Vector3(btn_mainMenu.transform.localScale.x * _cmn.ratioW, btn_mainMenu.transform.localScale.y * _cmn.ratioW, btn_mainMenu.transform.localScale.z);
	  txt_game_over.transform.localScale = new Vector3(txt_game_over.transform.localScale.x * _cmn.ratioW, txt_game_over.transform.localScale.y * _cmn.ratioW, txt_game_over.transform.localScale.z);
	  
	  bg.transform.localScale = new Vector3(1, 1, btn_continue.transform.localScale.z);
	  // Both button heights come from the screen height: on 1280x720, continue sits at y 360 and
	  // main menu at 180.
	  btn_continue.transform.position = new Vector3(Screen.width/2f, Screen.height/2f, -4);
	  btn_mainMenu.transform.position = new Vector3(Screen.width/2f, Screen.height/4f, -4);
	  txt_game_over.transform.position = new Vector3(Screen.width/2f, Screen.height*3/4f, -4);
	  bg.GetComponent<tk2dSprite>().scale = new Vector3(Screen.width, Screen.height, 1);
	}
	
	void OnEnable () {
	    Color col = bgColor;
	    col.a = 0;
	    bgSprite.color = col;
	    btn_mainMenu.SetActive(false);
	    btn_continue.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	    if (bgSprite.color.a < bgColor.a){
		Color col = bgSprite.color;
		// This fade uses Time.deltaTime, not the game's scaled delta, so it runs whatever
		// gameTimeScale is.
		col.a += Time.deltaTime;
		bgSprite.color = col;
		if (bgSprite.color.a >= bgColor.a){
		    // Snapping to the stored color stops the alpha from overshooting and keeps this branch
		    // to once per enable.
		    bgSprite.color = bgColor;
		    btn_mainMenu.SetActive(true);
		    btn_continue.SetActive(true);
		    _cmn.playMusic(GetComponent<AudioSource>(), false);
		}
	    }
	}
	public void continueGame(){
	   // The gameOver flag is cleared before the player resumes and the time scales are restored.
	   _cmn.gameOver = false;
	   _cmn.playerScript.continueGame();
	   _cmn.setGameTimeScale(1);
	   _cmn.setPlayerTimeScale(1);
	   gameObject.SetActive(false);
	}
	
	public void mainMenu(){
	   gameObject.SetActive(false);
	   _cmn.loadScene("first_scene");
	}
}
