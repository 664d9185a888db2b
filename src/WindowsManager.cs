/*
 * Reports whether the static visibility flag of any of four window types is set.
 */
using UnityEngine;

public class WindowsManager {
	public static bool isAnyWindowVisible(){
		if (TextWindow.isVisible == true || Settings.isVisible == true || ListWindow.isVisible == true || ResultScreen.isVisible == true){
			return true;
		}
			
		return false;
	}
}
