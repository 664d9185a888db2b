/*
 * The in-game pause menu. It opens the Settings window in game mode as its child and hands the
 * window's opened/closed on to its GameMenuDelegate; closeWindow closes that window and destroys
 * the menu, so the camera makes a new one next time.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour, SettingsDelegate {

	private GameMenuDelegate theDelegate;
	private Settings settings;

	public void setDelegate(GameMenuDelegate _delegate){
		theDelegate = _delegate;
	}

	public void showSettingsMenu(){
		settings = Settings.createWindow(gameObject);
		settings.isInGameMenu = true;
		settings.setDelegate(this);
		settings.showGameButtons();
		settings.open();
	}

	public void closeGameMenu(){
		if (settings != null){
			settings.closeWindow();
		}
	}

	public void closeWindow(){
		closeGameMenu();
		Destroy(gameObject);
	}

	void SettingsDelegate.opened(){
		if (theDelegate != null){
			theDelegate.menuOpened();
		}
	}

	void SettingsDelegate.closed(){
		settings = null;
		if (theDelegate != null){
			theDelegate.menuClosed();
		}
	}

	void SettingsDelegate.valuesChanged(){
	}
}
