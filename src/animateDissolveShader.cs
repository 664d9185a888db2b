/*
 * Scrolls the noise texture of each listed mesh's material by animationSpeed every frame. Once
 * destroy is set, it fades the material alpha out over destroyTime seconds and restores the saved
 * edge width. Start caches one material per mesh and sets its edge width to zero, so no edge shows
 * before destruction; edgeWidth and dissolveColor keep the values read from the last mesh.
 */
using UnityEngine;

public class animateDissolveShader : MonoBehaviour {
	
	public Vector2 animationSpeed;
	public GameObject[ ] mesh;
	public float destroyTime = 1;
	public bool destroy = false;
	private float destroyDuration = 0;
	private float edgeWidth;
	
	private Material[ ] material;
	private float dissolveAlpha = 1;
	
	private Color dissolveColor;
	
	private float xOffset;
	private float yOffset;
	
	void Start ( ) {
		material = new Material[mesh.Length];
		
		for(int i=0;i< mesh.Length;i++){
			material[i] = mesh[i].GetComponent<Renderer>( ).material;
			
			edgeWidth = material[i].GetFloat("_EdgeWidth");
			dissolveColor = material[i].color;
			
			
			material[i].SetFloat("_EdgeWidth",0f);

		}
	}
	
	void Update ( ) {
		xOffset = xOffset + (animationSpeed.x*Time.deltaTime);
		yOffset = yOffset + (animationSpeed.y*Time.deltaTime);
		
		if(destroy == true){
			destroyDuration = destroyDuration + Time.deltaTime;
			// Alpha falls linearly; with destroyTime 1, half a second in gives 0.5.
			dissolveColor = new Color(dissolveColor.r, dissolveColor.g, dissolveColor.b,1 -  destroyDuration/ destroyTime);
		}
		
		
		for(int i=0;i< mesh.Length;i++){
			material[i].SetTextureOffset("_NoiseTex", new Vector2(xOffset, yOffset));
			
			
			if(destroy == true){
				material[i].color = dissolveColor;
				material[i].SetFloat("_EdgeWidth",edgeWidth);
			}

		}
	}
	
	

}
