/*
 * Fades a tk2dSprite toward targetAlpha, keeping the RGB of the color field fixed. setAlpha jumps
 * to a value at once, while setTargetAlpha sets a goal and a rate for Update to approach.
 */
using UnityEngine;

public class spriteAlpha : MonoBehaviour {
	
	private tk2dSprite sprite;
	private Color color = new Color(0.443137264f,0.5294118f,0.7294118f,1);
	 [HideInInspector]public float targetAlpha;
	 private float speed;
	 private CommonScript _cmn;
	 
	void Awake()
	{
		_cmn = CommonScript.Instance;
		sprite =  gameObject.GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		// The comparison is exact, so the color is rewritten every frame while any gap remains.
		// speed starts at 0, so no fading happens until setTargetAlpha is called.
		if(targetAlpha != color.a)
		{
			// With speed 5 and scaledDelta 0.02, t is 0.1, so fading from 1 toward 0 gives 0.9,
			// then 0.81.
			color.a = Mathf.Lerp(color.a,targetAlpha,speed * _cmn.scaledDelta);
			sprite.color = color;
		}
	}
	
	public void setAlpha(float _alpha)
	{
		// Fetches the sprite itself if this runs before Awake has cached it.
		if(sprite)
		{
			targetAlpha = _alpha;
			color.a = _alpha;
			sprite.color = color; 
		}else
		{
			sprite =  gameObject.GetComponent<tk2dSprite>();
			targetAlpha = _alpha;
			color.a = _alpha;
			sprite.color = color; 
		}
	}
	
	public void setTargetAlpha(float _alpha, float _speed)
	{
		targetAlpha = _alpha;
		speed = _speed;
	}
}
