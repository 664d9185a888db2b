/*
 * Shows a credit count in a tk2d text mesh, polling X.i.getCredits every half second while the
 * object is active and rewriting the text only on change.
 */
using UnityEngine;
using System.Collections;

public class CreditsText : MonoBehaviour {

	/// <summary>
	/// Starts at 0, so a balance of 0 is never written until it changes.
	/// </summary>
	private int showingCredits;
	private tk2dTextMesh text;

	// Use this for initialization
	void Awake () {
		text = gameObject.GetComponent<tk2dTextMesh> ();
		if (Application.loadedLevelName == "gameScene") {
			text.scale = new Vector3(X.i.ratioW,X.i.ratioW,text.scale.z);
		}
	}

	void OnEnable(){
		StartCoroutine (updateCoins ());
	}
	
	IEnumerator updateCoins(){
		while (gameObject.activeInHierarchy) {
			if(showingCredits!=X.i.getCredits()){
				showingCredits=X.i.getCredits();
				text.text = "| "+showingCredits;
			}
		yield return new WaitForSeconds(0.5f);
		}
	}
}
