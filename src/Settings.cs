/*
 * Drives the settings window. Awake sets the static isVisible, copies the stored music, sound and
 * control settings onto the toggles, and shows restore purchases only on iPhone or OSX outside the
 * in-game menu; Start fills in the localized labels. Toggle handlers write the X.i settings,
 * forward music and sound changes to hangarScript.instance when it exists, and notify the optional
 * delegate. Restoring purchases opens a progress window that IAPManager's success or failure
 * callback closes, and closeWindow notifies, saves and destroys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Settings : MonoBehaviour {
	
	public tk2dUIToggleButton sounds;
	public tk2dUIToggleButton music;
	public tk2dUIToggleButton control;

	public GameObject backButton;
	public GameObject retryButton;
	public GameObject menuButton;
	public GameObject restorePurchasesButton;

	private SettingsDelegate theDelegate;
	public static bool isVisible = false;
	public bool isInGameMenu = false;

	public tk2dTextMesh settingsTxt;
	public tk2dTextMesh restoreButtonTxt;

	private bool restoringInProgress;

	private TextWindow restoreProgressWindow;

	private void Start () {
		changeTextInButton(backButton, LocalizationManager.i.GetText(LString.BACK));
		changeTextInButton(retryButton, LocalizationManager.i.GetText(LString.BACK));
		changeTextInButton(menuButton, LocalizationManager.i.GetText(LString.MENU));
		settingsTxt.text = LocalizationManager.i.GetText(LString.SETTINGS);
		restoreButtonTxt.text = LocalizationManager.i.GetText(LString.RESTORE_PURCHASES_BTN_TEXT);
	}

	private void Update () {
		if (!isInGameMenu && Input.GetKeyDown(KeyCode.Escape)){
			closeWindow();
		}
	}

	/// <summary>
	/// Expects a ButtonGraphic child holding a Text child with a tk2dTextMesh; a missing child
	/// throws on .gameObject.
	/// </summary>
	private void changeTextInButton(GameObject go, string txt){
		GameObject graphics = go.transform.FindChild("ButtonGraphic").gameObject;
		GameObject textObj = graphics.transform.FindChild("Text").gameObject;
		tk2dTextMesh text = textObj.GetComponent<tk2dTextMesh>();
		text.text = txt;
	}

	private void Awake () {
		isVisible = true;

		setMusicState(X.i.musicSetting);
		setSoundState(X.i.soundsSetting);
		setControlState(X.i.controlStyleSetting);

		// Awake runs inside Instantiate, so isInGameMenu here is the value serialized on the
		// prefab, not one set after createWindow returns.
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer){
			restorePurchasesButton.SetActive(false);
		} else {
			if (isInGameMenu){
				restorePurchasesButton.SetActive(false);
			} else {
				restorePurchasesButton.SetActive(true);
			}
		}

	}

	public void open(){
		if (theDelegate != null){
			theDelegate.opened();
		}
	}

	public void setDelegate(SettingsDelegate _delegate){
		theDelegate = _delegate;
	}

	/// <summary>
	/// Places the window at half of Screen.width and Screen.height divided by X.i.ratioW at z -150
	/// and parents it; Awake has already run by the time it returns.
	/// </summary>
	public static Settings createWindow(GameObject parent){
		GameObject prefab = (GameObject)Instantiate (Resources.Load ("prefabs/ui/Settings_window"), new Vector3(Screen.width * 0.5f / X.i.ratioW, Screen.height * 0.5f / X.i.ratioW, -150), Quaternion.identity);
		prefab.transform.parent = parent.transform;
		prefab.transform.position = new Vector3(Screen.width * 0.5f / X.i.ratioW, Screen.height * 0.5f / X.i.ratioW, -150); 
		Settings settings = prefab.GetComponent<Settings>();
		return settings;
	}

	/// <summary>
	/// The text window is not parented to this window, and its TextWindow sits on the
	/// ScrollableArea_Vertical child, so destroying the settings window leaves it in place.
	/// </summary>
	public TextWindow showSimpleTextWindow(string txt, string buttonTxt){
		GameObject prefab = (GameObject)Instantiate (Resources.Load ("prefabs/ui/TextWindow"), new Vector3(Screen.width * 0.5f / X.i.ratioW, Screen.height * 0.5f / X.i.ratioW, -500), Quaternion.identity);
		TextWindow textWindow = prefab.transform.FindChild("ScrollableArea_Vertical").GetComponent<TextWindow>();
		textWindow.initData(txt, buttonTxt, true);
		return textWindow;
	}

	/// <summary>
	/// Needs the restoreProgressWindow set by restorePurchasesClicked, which it replaces with a
	/// result message.
	/// </summary>
	public void restoringSuccess(){
		restoreProgressWindow.closeWindow();
		showSimpleTextWindow(LocalizationManager.i.GetText(LString.RESTORE_PURCHASES_SUCCESS), LocalizationManager.i.GetText(LString.CONTINUE));
		restoringInProgress = false;
	}
	public void restoringFailed(){
		restoreProgressWindow.closeWindow();
		showSimpleTextWindow(LocalizationManager.i.GetText(LString.RESTORE_PURCHASES_FAILED), LocalizationManager.i.GetText(LString.CONTINUE));
		restoringInProgress = false;
	}

	/// <summary>
	/// When offline, only a message is shown and IAPManager is not called; when online, the
	/// progress window's button is hidden and the window is kept for the restore callbacks to
	/// close.
	/// </summary>
	public void restorePurchasesClicked(){
		if (!AreWeOnline()){
			showSimpleTextWindow(LocalizationManager.i.GetText(LString.NO_CONNECTION), LocalizationManager.i.GetText(LString.CONTINUE));
		} else {
			restoreProgressWindow = showSimpleTextWindow(LocalizationManager.i.GetText(LString.RESTORING_PURCHASES), LocalizationManager.i.GetText(LString.CONTINUE));
			restoreProgressWindow.hideButton();
			IAPManager.i.restorePurchases(this);
		}
	}

	/// <summary>
	/// Either carrier data or local network reachability counts as online; NotReachable and any
	/// other value give false.
	/// </summary>
	public static bool AreWeOnline () {
		switch (Application.internetReachability) {
			case NetworkReachability.NotReachable: {
				return false;
			}       
			case NetworkReachability.ReachableViaCarrierDataNetwork: {
				return true;
			}       
			case NetworkReachability.ReachableViaLocalAreaNetwork: {
				return true;
			}       
		}
		return false;
	}

	public void menuButtonClicked(){
		isVisible = false;
		loadScene("first_scene");
	}

	public void retryButtonClicked () {
		closeWindow();
	}

	/// <summary>
	/// Resets Time.timeScale to 1 and clears isVisible, since the window's scene is being replaced.
	/// </summary>
	public void loadScene(string scene){
		isVisible = false;
		Time.timeScale = 1f;
		StartCoroutine(loadAsyncScene(scene));
	}

	IEnumerator loadAsyncScene(string scene){
		loading_ixnerix lr = X.showLoading();
		AsyncOperation async = Application.LoadLevelAsync(scene);
		Time.timeScale = 1;
		// Advances the loading animation once per frame until the level finishes loading.
		while(!async.isDone){
			lr.doAnim();
			yield return null;	// wait till the next frame
		}
	}

	/// <summary>
	/// The delegate hears closed before the click sound, the save and Destroy; Destroy takes effect
	/// at the end of the frame, so code after this call still runs.
	/// </summary>
	public void closeWindow(){
		if (theDelegate != null){
			theDelegate.closed();
		}
		if (hangarScript.instance != null && hangarScript.instance.clipButtonClick != null){
			X.playSound(hangarScript.instance.clipButtonClick, 1f);
		}
		isVisible = false;
		X.saveData();
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// The game and menu layouts are exclusive: the retry and menu buttons replace back.
	/// </summary>
	public void showGameButtons () {
		backButton.SetActive(false);
		retryButton.SetActive(true);
		menuButton.SetActive(true);
	}

	public void showMenuButtons(){
		backButton.SetActive(true);
		retryButton.SetActive(false);
		menuButton.SetActive(false);
	}

	/// <summary>
	/// A state matching neither case leaves the toggle as it is.
	/// </summary>
	public void setMusicState(X.Setting state){
		switch (state) {
		case X.Setting.On:
			music.IsOn = true;
			break;
		case X.Setting.Off:
			music.IsOn = false;
			break;
		}
	}

	public void setSoundState(X.Setting state){
		switch (state) {
		case X.Setting.On:
			sounds.IsOn = true;
			break;
		case X.Setting.Off:
			sounds.IsOn = false;
			break;
		}
	}

	/// <summary>
	/// The toggle's on position stands for Absolute control and off for Relative.
	/// </summary>
	public void setControlState(X.ControlStyle state){
		switch (state) {
		case X.ControlStyle.Absolute:
			control.IsOn = true;
			break;
		case X.ControlStyle.Relative:
			control.IsOn = false;
			break;
		}
	}

	/// <summary>
	/// Changes are only written to X.i here, and X.saveData is called in closeWindow; music is
	/// paused or resumed only when hangarScript.instance exists.
	/// </summary>
	public void toggleMusic(tk2dUIToggleButton button){
		if (button.IsOn) {
			X.i.musicSetting = X.Setting.On;
			if (hangarScript.instance != null){
				hangarScript.instance.resumeMusic();
			}
		} else {
			X.i.musicSetting = X.Setting.Off;
			if (hangarScript.instance != null){
				hangarScript.instance.pauseMusic();
			}
		}
		if (theDelegate != null){
			theDelegate.valuesChanged();
		}
	}

	public void toggleSounds(tk2dUIToggleButton button){
		if (button.IsOn) {
			X.i.soundsSetting = X.Setting.On;
			if (hangarScript.instance != null){
				hangarScript.instance.toggleSound(true);
			}
		} else {
			X.i.soundsSetting = X.Setting.Off;
			if (hangarScript.instance != null){
				hangarScript.instance.toggleSound(false);
			}
		}
		if (theDelegate != null){
			theDelegate.valuesChanged();
		}
	}

	public void toggleControl(tk2dUIToggleButton button){
		if (button.IsOn) {
			X.i.controlStyleSetting = X.ControlStyle.Absolute;
	        
		} else {
			X.i.controlStyleSetting = X.ControlStyle.Relative;
		}
		if (theDelegate != null){
			theDelegate.valuesChanged();
		}
	}
}
