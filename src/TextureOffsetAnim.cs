/*
 * Scrolls this renderer's main texture offset by the shared scaled frame time, either smoothly or
 * in whole-tile jumps.
 */
using UnityEngine;

public class TextureOffsetAnim : MonoBehaviour {
	private float offsetX;
	private float offsetY;
	public  bool continous =true;
	private float stepX;
	private float stepY;
	private float stepXBuffer;
	private float stepYBuffer;
	public 	float scrollSpeedX = 0.5f;
	public 	float scrollSpeedY = 0.5f;
	public  int tilesX =1;
	public  int tilesY =1;
	void Awake() 
	{
		// One tile in UV units, so tilesX = 4 gives 0.25. The sign is flipped for a negative speed
		// so that the buffer and the step grow in the same direction.
		stepX = 1.0f / tilesX;
		stepY = 1.0f / tilesY;

		if (scrollSpeedX < 0.0f)
			stepX = -stepX;

		if (scrollSpeedY < 0.0f)
			stepY = -stepY;
	}
	void Update () 	
	{
		if (continous) {
			offsetX -= CommonScript . Instance .scaledDelta * scrollSpeedX;
			offsetY -= CommonScript . Instance .scaledDelta * scrollSpeedY;
		} else {
			stepXBuffer += CommonScript . Instance .scaledDelta * scrollSpeedX;
			stepYBuffer += CommonScript . Instance .scaledDelta * scrollSpeedY;
			// Comparing magnitudes works for both directions. At most one tile step is taken per
			// frame, and the remainder stays in the buffer. Example: step 0.25 at speed 0.5 jumps
			// once every 0.5 scaled seconds.
			if (Mathf.Abs(stepXBuffer) >= Mathf.Abs(stepX)) {
				offsetX += stepX;
				stepXBuffer -= stepX;
			}
			if (Mathf.Abs(stepYBuffer) >= Mathf.Abs(stepY)) {
				offsetY += stepY;
				stepYBuffer -= stepY;
			}
		}
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex",new Vector2(offsetX,offsetY));
	}
}
