/*
 * Wraps an instantiated sliced-sprite prefab as a list entry that reports zero width and a height
 * equal to the sprite's y dimension plus an adjustable offset.
 */
using UnityEngine;

public class ListDrawableImage : MonoBehaviour, ListDrawable {
	
	tk2dSlicedSprite sprite;
	
	GameObject spriteGO;
	
	 public ListDrawableImage (tk2dSpriteCollectionData data, string _spriteName, Vector2 _dimensions) {
		
		spriteGO = Instantiate(Resources.Load("prefabs/ui/DrawableSprite"), new Vector3(0, 0, -7f), Quaternion.identity) as GameObject;
		
		sprite = spriteGO.GetComponent<tk2dSlicedSprite>();
		sprite.SetSprite(data, _spriteName);
		
		// The height reported to the list follows these dimensions.
		sprite.dimensions = _dimensions;
	}
	
	GameObject ListDrawable.getGO() {
		return spriteGO;
	}
	
	float ListDrawable.getWidth() {
		return 0f;
	}
	
	float ListDrawable.getHeight() {
		return sprite.dimensions.y + yOffset;
	}
	
	private float yOffset = 0;
	public void setYOffset(float val) { yOffset = val; }

}
