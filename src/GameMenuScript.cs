/*
 * Pins its GUITexture to the screen's top-left corner in Awake. The size is the texture's pixel
 * size times the screen-to-reference width ratio.
 */
using UnityEngine;

public class GameMenuScript : MonoBehaviour {
	
	private GUITexture myGUITexture;
	private float width;
	private float height;
	private float ratioW;
	private float ratioH;
	
	void Start () {
	
		
	}
	
	void Awake(){
	
		myGUITexture = gameObject.GetComponent("GUITexture") as GUITexture;
		
		ratioW = Screen.width / CommonScript.Instance.referW;
		ratioH = Screen.height / CommonScript.Instance.referH;
		
		width = myGUITexture.texture.width * ratioW;
		// Height is scaled by ratioW as well, which keeps the texture's aspect.
		height = myGUITexture.texture.height * ratioW;
		
		// GUI pixel y grows upward, so Screen.height - height aligns the top edge.
		myGUITexture.pixelInset = new Rect (0,Screen.height - height,width,height);  
		
	}
	
	void Update()
	{
		
	}
}
