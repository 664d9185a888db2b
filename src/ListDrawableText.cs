/*
 * Wraps an instantiated text-mesh prefab as a list entry placed at x TEXT_MESH_X, tinted light
 * blue and anchored top-center. Its height is the estimated bounds of its text plus an offset.
 */
using UnityEngine;


public class ListDrawableText : MonoBehaviour, ListDrawable {
	
	tk2dTextMesh textMesh;
	
	GameObject textMeshGO;
	
	[HideInInspector]
	public string textContent;
	
	public static float TEXT_MESH_X = -230;
	
	public ListDrawableText (string text) {
		
		textContent = text;
		
		textMeshGO = Instantiate(Resources.Load("prefabs/ui/text"), new Vector3(TEXT_MESH_X, 0, -7f), Quaternion.identity) as GameObject;
		
		textMesh = textMeshGO.GetComponent<tk2dTextMesh>();
		textMesh.text = text;
		
		textMesh.color = new Color(0.439f, 0.706f, 1f);
		textMesh.anchor = TextAnchor.UpperCenter;
		
		textMeshGO.transform.localPosition = new Vector3(TEXT_MESH_X, 0, -7f);
		
	}
	
	GameObject ListDrawable.getGO() {
		return textMeshGO;
	}
	
	float ListDrawable.getWidth() {
		return 0f;
	}
	
	float ListDrawable.getHeight() {
		// Measures textContent, the string given to the constructor, so the height tracks that
		// text.
		return textMesh.GetEstimatedMeshBoundsForString(textContent).size.y + yOffset;
	}
	
	public void resetColor() {
		textMesh.color = new Color(1, 1, 1);
	}
	
	/// <summary>
	/// Word wrap only takes effect once formatting is turned on.
	/// </summary>
	public void setFormatting(int wordWrap) {
		textMesh.wordWrapWidth = wordWrap;
		textMesh.formatting = true;
	}
	
	private float yOffset = 0;
	public void setYOffset(float val) { yOffset = val; }
}
