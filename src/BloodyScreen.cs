/*
 * Places four copies of one texture in the screen corners, mirrored through negative inset sizes.
 * They appear while the player is being hit with no shield left and fade out afterward. Alpha
 * starts at 0.5 and drops by deltaTime per frame, so the fade lasts about half a second.
 */
using UnityEngine;


public class BloodyScreen : MonoBehaviour {
	
	public GUITexture myGUITexture_1;
	public GUITexture myGUITexture_2;
	public GUITexture myGUITexture_3;
	public GUITexture myGUITexture_4;
	private float width;
	private float height;
	private float ratioW;
	private float ratioH;
	private float alpha;
	
	void Start () {
	
		// The ratio is screen size over reference size. Height also uses ratioW, so the texture
		// keeps its aspect.
		ratioW = Screen.width / CommonScript.Instance.referW;
		ratioH = Screen.height / CommonScript.Instance.referH;
		
		width = myGUITexture_1.texture.width* ratioW;
		height = myGUITexture_1.texture.height* ratioW;

		
		// With a 1280x720 screen and a 256-pixel scaled width, texture 1 covers x 1024 to 1280 at
		// the top. A negative width spans leftward from width to 0, which mirrors the image.
		myGUITexture_1.pixelInset = new Rect (Screen.width - width, Screen.height - height, width,height);
		myGUITexture_2.pixelInset = new Rect (width, Screen.height - height, -width,height);
		myGUITexture_3.pixelInset = new Rect (Screen.width - width, height, width,-height);
		myGUITexture_4.pixelInset = new Rect (width, height, -width,-height);
		
		myGUITexture_1.gameObject.SetActive(false);
		myGUITexture_2.gameObject.SetActive(false);
		myGUITexture_3.gameObject.SetActive(false);
		myGUITexture_4.gameObject.SetActive(false);
	}
	
	void Update()
	{
		// A hit with shield at or below zero resets alpha to 0.5 and shows the overlay at that alpha;
		// the fading frames that follow lower it.
		if(CommonScript.Instance.playerScript.hitCounter > 0 && CommonScript.Instance.playerScript.shield <=  0 )
		{
			myGUITexture_1.gameObject.SetActive(true);
			myGUITexture_2.gameObject.SetActive(true);
			myGUITexture_3.gameObject.SetActive(true);
			myGUITexture_4.gameObject.SetActive(true);
			alpha = 0.5f;
			Color hitColor = myGUITexture_1.color;
			hitColor.a = alpha;
			myGUITexture_1.color = myGUITexture_2.color = myGUITexture_3.color = myGUITexture_4.color = hitColor;
		} else
		{
			if(alpha > 0)
			{
				alpha -= Time.deltaTime*1;
				
				Color _color = myGUITexture_1.color;
				_color.a = alpha;
				myGUITexture_1.color = _color;
				myGUITexture_2.color = _color;
				myGUITexture_3.color = _color;
				myGUITexture_4.color = _color;
			
			}else
			{
				// Once alpha reaches zero, all four stay deactivated, and this runs again on every
				// later frame.
				myGUITexture_1.gameObject.SetActive(false);
				myGUITexture_2.gameObject.SetActive(false);
				myGUITexture_3.gameObject.SetActive(false);
				myGUITexture_4.gameObject.SetActive(false);
			}
		}
	}
}
