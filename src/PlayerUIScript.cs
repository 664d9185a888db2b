/*
 * Draws the player overlay. Health and shield bars follow the player's screen position, shield
 * sprites flash on hits, corner blood sprites and a red tint fade after damage, and a pause layer
 * fades in a background, vignettes and a grayscale effect. Awake finds sibling sprites and sizes
 * everything from the screen-to-reference ratio. Update runs the pause fade, then the bars and
 * shields, then the blood pass. Both Update and updateBloodScreen write the alpha field, so one
 * value drives both the shield flash and the blood fade.
 */
using UnityEngine;

public class PlayerUIScript : MonoBehaviour {
	
	public GameObject player;
	public GameObject player_model;
	private PlayerScript playerScript;
	public Camera camera;
	public tk2dClippedSprite hpBar;
	public tk2dClippedSprite shieldBar;
	public tk2dSprite shieldBg;
	public tk2dSprite hpBg;
	 /// <summary>
	 /// These are set in Awake from siblings named shield_sprite_front, shield_sprite_top and
	 /// shield_sprite_side, replacing any inspector value.
	 /// </summary>
	 [HideInInspector] public tk2dSprite shield_sprite;
	 [HideInInspector] public tk2dSprite shield_sprite_top;
	 [HideInInspector] public tk2dSprite shield_sprite_side;
	public tk2dSprite pauseBg;
	
	private tk2dSprite[] gridPoints;
	private bool[] gridActivePoint;
	
	private Transform hpBarTransform;
	private Transform shieldBarTransform;
	private Transform shieldBgTransform;
	private Transform hpBgTransform;
	
	private Transform shield_spriteTransform;
	
	public tk2dSprite blood_1;
	public tk2dSprite blood_2;
	public tk2dSprite blood_3;
	public tk2dSprite blood_4;
	
	 /// <summary>
	 /// Found in initVignet. updatePauseBG reads vignet_1's color, so initVignet must run before
	 /// the first Update.
	 /// </summary>
	 [HideInInspector] public tk2dSprite vignet_1;
	 [HideInInspector] public tk2dSprite vignet_2;
	 [HideInInspector] public tk2dSprite vignet_3;
	 [HideInInspector] public tk2dSprite vignet_4;
	
	public tk2dSprite redScreen;
	
	private Vector3 playerPosition;
	
	private float ratioW;
	private float ratioH;
	private Rect hpClip;
	private Rect shieldClip;
	
	/// <summary>
	/// On a hit, Update sets this to 1.5, and updateBloodScreen sets it to 1 in the same frame. On
	/// other frames it loses deltaTime*2 in Update and scaledDelta in the blood pass.
	/// </summary>
	private float alpha;
	
	/// <summary>
	/// Bar scale at the bottom (1.2) and at the top (1.0) of the screen, before it is multiplied by
	/// ratioW.
	/// </summary>
	float MaxSize = 1.2f;
	float MinSize = 1f;
	
	float gridPointW;
	bool gridActive;
	
	int[] actualLine;
	
	/// <summary>
	/// Its alpha follows half the blood alpha, or is held at 0.1 during game over; it starts fully
	/// transparent.
	/// </summary>
	Color redColor = new Color(1,0,0,0);
	
	/// <summary>
	/// Lerp rate for the pause fade. With deltaTime 0.02, each frame closes 10% of the remaining
	/// gap.
	/// </summary>
	float fade = 5f;
	
	int linePointCount;
	int lineCount;
	
	float hpOffset;
	
	Texture2D bgTexture;
	Material bgMaterial;
	
	int lastTouchCount;
	
	bool paintingPatern;
	
	// Use this for initialization
	void Start () {
	
		// Start runs after Awake has cached playerScript. With zero shield capacity, it hides the
		// shield bar and its background.
		if(playerScript.max_shield == 0)
		{
			shieldBar.gameObject.GetComponent<Renderer>().enabled = false;
			shieldBg.gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
	
	void Awake(){
	
		actualLine = new int[9];
	
		// This must come first, because Start and Update both read playerScript.
		playerScript = player_model.GetComponent<PlayerScript>();
		
		shield_sprite_side = transform.parent.transform.FindChild("shield_sprite_side").gameObject.GetComponent<tk2dSprite>();
		shield_sprite_top = transform.parent.transform.FindChild("shield_sprite_top").gameObject.GetComponent<tk2dSprite>();
		shield_sprite = transform.parent.transform.FindChild("shield_sprite_front").gameObject.GetComponent<tk2dSprite>();
		
		hpBarTransform = hpBar.transform;
		shieldBarTransform = shieldBar.transform;
		shieldBgTransform = shieldBg.transform;
		hpBgTransform = hpBg.transform;
		
		shield_spriteTransform = shield_sprite.transform;
		
		
		
		// A 1280-wide screen with referW 640 gives 2. The UI scales use ratioW on both axes to
		// keep their aspect.
		ratioW = Screen.width / CommonScript.Instance.referW;
		ratioH = Screen.height / CommonScript.Instance.referH;
		
		shield_sprite.scale = new Vector3(ratioW,ratioW,1);
		hpBar.scale = new Vector3(ratioW,ratioW,1);
		shieldBar.scale = new Vector3(ratioW,ratioW,1);
		shieldBg.scale = new Vector3(ratioW,ratioW,1);
		hpBg.scale = new Vector3(ratioW,ratioW,1);
		
		// The red tint and pause background are stretched by the screen's pixel width and height.
		redScreen.scale = new Vector3(Screen.width,Screen.height,1);
		
		initBloodyScreen();
		
		initVignet();
		
		pauseBg.scale = new Vector3(Screen.width,Screen.height,1);
		
		shield_sprite.GetComponent<Renderer>().enabled = true;
		
		
		redScreen.color = redColor;
		
		// Any shield whose equipment slot reports level -1 has its renderer off, but its color is
		// still written every frame.
		if(X.getNormeraItemLevel(X.EquipItem.Shields_Front) == -1)
			shield_sprite.GetComponent<Renderer>().enabled = false;
			
		if(X.getNormeraItemLevel(X.EquipItem.Shields_Edge) == -1)
			shield_sprite_side.GetComponent<Renderer>().enabled = false;
			
		if(X.getNormeraItemLevel(X.EquipItem.Shields_Top) == -1)
			shield_sprite_top.GetComponent<Renderer>().enabled = false;
		
		hpOffset = 40 * ratioW;
	}
	
	void initBloodyScreen()
	{
		
		// Each blood sprite is scaled to half the screen width: a 200-wide collider on a 1280
		// screen gives 3.2, or 640 units.
		float _width = blood_1.transform.GetComponent<Collider>().bounds.size.x;
		float _ratioW = ( Screen.width / 2f) / _width;
		
		blood_1.scale = new Vector3(_ratioW, _ratioW, 1);
		blood_2.scale = new Vector3(_ratioW, _ratioW, 1);
		blood_3.scale = new Vector3(_ratioW, _ratioW, 1);
		blood_4.scale = new Vector3(_ratioW, _ratioW, 1);
		
		// Re-measured after scaling, then placed as blood_1 top-right, blood_2 bottom-left,
		// blood_3 top-left and blood_4 bottom-right; the flips mirror the shared art.
		_width = blood_1.transform.GetComponent<Collider>().bounds.size.x;
		float _height = blood_1.transform.GetComponent<Collider>().bounds.size.y;
		
		blood_1.transform.position = new Vector3(Screen.width - _width,Screen.height,1);
		blood_2.transform.position = new Vector3(_width,0,1);
		blood_3.transform.position = new Vector3(_width,Screen.height,1);
		blood_4.transform.position = new Vector3(Screen.width - blood_1.transform.GetComponent<Collider>().bounds.size.x,0,1);
		
		blood_2.FlipX = true;
		blood_2.FlipY = true;
		blood_3.FlipX = true;
		blood_4.FlipY = true;
	}
	
	void initVignet()
	{
		
		vignet_1 = transform.parent.transform.FindChild("vignet_1").GetComponent<tk2dSprite>();
		vignet_2 = transform.parent.transform.FindChild("vignet_2").GetComponent<tk2dSprite>();
		vignet_3 = transform.parent.transform.FindChild("vignet_3").GetComponent<tk2dSprite>();
		vignet_4 = transform.parent.transform.FindChild("vignet_4").GetComponent<tk2dSprite>();
		
		// Uses the same half-width sizing and corner layout as initBloodyScreen.
		float _width = vignet_1.transform.GetComponent<Collider>().bounds.size.x;
		float _ratioW = ( Screen.width / 2f) / _width;
		
		vignet_1.scale = new Vector3(_ratioW, _ratioW, 1);
		vignet_2.scale = new Vector3(_ratioW, _ratioW, 1);
		vignet_3.scale = new Vector3(_ratioW, _ratioW, 1);
		vignet_4.scale = new Vector3(_ratioW, _ratioW, 1);
		
		_width = vignet_1.transform.GetComponent<Collider>().bounds.size.x;
		float _height = vignet_1.transform.GetComponent<Collider>().bounds.size.y;
		
		vignet_1.transform.position = new Vector3(Screen.width - _width,Screen.height,1);
		vignet_2.transform.position = new Vector3(_width,0,1);
		vignet_3.transform.position = new Vector3(_width,Screen.height,1);
		vignet_4.transform.position = new Vector3(Screen.width - vignet_1.transform.GetComponent<Collider>().bounds.size.x,0,1);
		
		vignet_2.FlipX = true;
		vignet_2.FlipY = true;
		vignet_3.FlipX = true;
		vignet_4.FlipY = true;
		
		// The vignette colliders are removed once their sizes have been read.
		Destroy(vignet_1.GetComponent<Collider>());
		Destroy(vignet_2.GetComponent<Collider>());
		Destroy(vignet_3.GetComponent<Collider>());
		Destroy(vignet_4.GetComponent<Collider>());
	}
	
	void Update () {
		
		// Runs every frame, whether paused or not.
		updatePauseBG();	
		// Sets lastTouchCount to 1 while the primary button or touch is held, and to 0 otherwise.
		if(Input.GetMouseButton(0))
		{
			float _x = Input.mousePosition.x / ratioW;
			float _y = Input.mousePosition.y / ratioH;
			
			lastTouchCount = 1;
		} else {
			lastTouchCount = 0;
		}
		// Example with no hit, where deltaTime and scaledDelta are both 0.02: 1 drops to 0.96 here
		// and to 0.94 after the blood pass.
		if(playerScript.hitCounter > 0)
			alpha = 1.5f;
		else
		{
			alpha-= Time.deltaTime*2;
			if(alpha < 0)
			{
				alpha = 0;
			}
		}
		
		Color _shieldColor = shield_sprite.color;
		
		// Shield sprites show the flash only while some shield remains; otherwise they stay
		// transparent.
		if(playerScript.shield > 0)
		{
			_shieldColor.a = alpha;
		}else
		{
			_shieldColor.a = 0;
		}
		
		
		
		shield_sprite.color = _shieldColor;
		shield_sprite_side.color = _shieldColor;
		shield_sprite_top.color = _shieldColor;
		
		
		hpClip = hpBar.ClipRect;
		// The clip offset grows as health falls: health 30 of 120 gives y 0.75.
		hpClip.y = 1 - playerScript.health / playerScript.max_health;
		hpBar.ClipRect = hpClip;
		
		shieldClip = shieldBar.ClipRect;
		// Start has already hidden the shield bar for the case where max_shield is 0.
		shieldClip.y = 1 - playerScript.shield / playerScript.max_shield;
		shieldBar.ClipRect = shieldClip;
		
		// Projects the player into the screen pixel coordinates that the overlay sprites use.
		playerPosition = camera.WorldToScreenPoint(player.transform.position);
		
		// At the bottom of the screen (y 0) the scale is 1.2×ratioW, at the top 1.0×ratioW and
		// halfway 1.1×ratioW. Shield sprites use half of it.
		float _scale = (MaxSize - ((MaxSize - MinSize)*(playerPosition.y/Screen.height)))*ratioW;
		
		hpBg.scale = new Vector3(_scale,_scale,1);
		hpBar.scale = new Vector3(_scale,_scale,1);
		shieldBg.scale = new Vector3(_scale,_scale,1);
		shieldBar.scale = new Vector3(_scale,_scale,1);
		shield_sprite.scale = new Vector3(_scale*0.5f,_scale*0.5f,1);
		shield_sprite_side.scale = new Vector3(_scale*0.5f,_scale*0.5f,1);
		shield_sprite_top.scale = new Vector3(_scale*0.5f,_scale*0.5f,1);
		
		// The health bar sits hpOffset to the left of the player and the shield bar the same
		// distance right. Backgrounds at z 0.9 and bars at z 0 sit at separate depths.
		hpBgTransform.position = new Vector3(playerPosition.x - hpOffset, playerPosition.y, 0.9f);
		hpBarTransform.position = new Vector3(playerPosition.x - hpOffset, playerPosition.y, 0);
		
		shieldBgTransform.position = new Vector3(playerPosition.x + hpOffset, playerPosition.y, 0.9f);
		shieldBarTransform.position = new Vector3(playerPosition.x + hpOffset, playerPosition.y, 0);
		
		// Shield sprites sit 5 reference pixels above the player's projected centre.
		shield_sprite.transform.position = new Vector3(playerPosition.x,playerPosition.y + 5 * ratioW,1);
		shield_sprite_side.transform.position = new Vector3(playerPosition.x,playerPosition.y + 5 * ratioW,1);
		shield_sprite_top.transform.position = new Vector3(playerPosition.x,playerPosition.y + 5 * ratioW,1);
		Destroy(shield_sprite.GetComponent<Collider>());
		Destroy(shield_sprite_side.GetComponent<Collider>());
		Destroy(shield_sprite_top.GetComponent<Collider>());
		
		updateBloodScreen();
	}
	
	void updateBloodScreen()
	{
		// During game over, alpha is reset to 1 every frame, so the blood stays nearly opaque.
		if(CommonScript.Instance.gameOver)
		{
			alpha = 1;
		}
		
		// A hit activates all blood sprites and the red tint, which keep their previous alpha
		// until a non-hit frame writes a new one.
		if(CommonScript.Instance.playerScript.hitCounter > 0 )
		{
			blood_1.gameObject.SetActive(true);
			blood_2.gameObject.SetActive(true);
			blood_3.gameObject.SetActive(true);
			blood_4.gameObject.SetActive(true);
			redScreen.gameObject.SetActive(true);
			alpha = 1;
		} else
		{
			if(alpha > 0)
			{
				// This is subtracted on top of the deltaTime*2 already taken in Update.
				alpha -= CommonScript.Instance.scaledDelta;
				
				Color _color = blood_1.color;
				_color.a = alpha;
				blood_1.color = _color;
				blood_2.color = _color;
				blood_3.color = _color;
				blood_4.color = _color;
				if(CommonScript.Instance.gameOver)
				{
					redColor.a = _color.a = 0.1f;
				} else
				{
					// The red tint runs at half the blood alpha: blood at 0.8 gives red at 0.4.
					redColor.a = _color.a / 2;
				}
			
				redScreen.color = redColor;
			}else if(blood_1.gameObject.activeInHierarchy == true)
			{
				blood_1.gameObject.SetActive(false);
				blood_2.gameObject.SetActive(false);
				blood_3.gameObject.SetActive(false);
				blood_4.gameObject.SetActive(false);
				redScreen.gameObject.SetActive(false);
			}
		}
	}
	
	void updatePauseBG()
	{	
		Color _color = pauseBg.color;
		Color _vignetColor = vignet_1.color;
		
		if(CommonScript.Instance.paused)
		{
			if(!CommonScript.Instance.camScript.grayscaleEffect.enabled)
			{
				CommonScript.Instance.camScript.grayscaleEffect.enabled = true;
			}
			
			// With fade 5 and deltaTime 0.02, the background alpha goes 0, then 0.05, then 0.095.
			_color.a = Mathf.Lerp(_color.a,0.5f,Time.deltaTime*fade);
			_vignetColor.a = Mathf.Lerp(_vignetColor.a,1f,Time.deltaTime*fade);
			// The grayscale amount ramps up only when LOW_QUALITY is off.
			if(!CommonScript.Instance.camScript.LOW_QUALITY)
				CommonScript.Instance.camScript.grayscaleEffect.effectAmount = Mathf.Lerp(CommonScript.Instance.camScript.grayscaleEffect.effectAmount,1f,Time.deltaTime*fade);
		} else
		{
			// After unpausing, the layer fades only while grayscale is enabled. The effect
			// switches off once it and the vignettes are below 0.02 (with LOW_QUALITY on, the
			// amount never rose, so the vignettes decide).
			if(CommonScript.Instance.camScript.grayscaleEffect.enabled)
			{
				_color.a = Mathf.Lerp(_color.a,0,Time.deltaTime*fade);
				_vignetColor.a = Mathf.Lerp(_vignetColor.a,0,Time.deltaTime*fade);
				
				CommonScript.Instance.camScript.grayscaleEffect.effectAmount = Mathf.Lerp(CommonScript.Instance.camScript.grayscaleEffect.effectAmount,0f,Time.deltaTime*fade);
				
				if(CommonScript.Instance.camScript.grayscaleEffect.effectAmount < 0.02 && _vignetColor.a < 0.02)
				{
					CommonScript.Instance.camScript.grayscaleEffect.enabled = false;
				}
			}
		}
		// The colors are written back every frame, unchanged when neither branch adjusted them.
		vignet_1.color = _vignetColor;
		vignet_2.color = _vignetColor;
		vignet_3.color = _vignetColor;
		vignet_4.color = _vignetColor;
		
		pauseBg.color = _color;
		
	}
}
