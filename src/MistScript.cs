/*
 * Drives the scrolling fog and the fake-3D offsets. Awake sizes two fog sprites to the screen
 * height, stacks one above the other, tints them by level and removes their colliders after
 * measuring. Update scrolls and wraps the pair, shifts everything with the camera's X, moves the
 * UI container and the tk2d camera, and stores the offsets as fake3DmoveX and fake3DmoveY on
 * CommonScript.
 */
using UnityEngine;

public class MistScript : MonoBehaviour {
	
	private float screenW;
	private float screenH;
	
	private float ratioW;
	private float ratioH;

	private float width;
	private float height;
	
	private float bounds;
	
	private float defaultX;
	private float mistMaxOffset;
	
	private float moveY = 0;
	private float containerMoveY = 0;
	
	private tk2dSprite mistSprite;
	public tk2dSprite mistSprite2;
	
	private Transform _mist1Transform;
	private Transform _mist2Transform;
	private Transform _cameraTransform;
	private Transform _containerTransform;
	private CommonScript _cmn;
	private float cameraDeltaX;
	private float mistZ = 6f;
	
	void Start () {
	
	}
	
	void Awake() {
	
		mistSprite = gameObject.GetComponent<tk2dSprite> ();
		
		screenW = Screen.width;
		screenH = Screen.height;
		
		ratioW = screenW/mistSprite.GetComponent<Collider>().bounds.size.x;
		ratioH = screenH/mistSprite.GetComponent<Collider>().bounds.size.y;
		
		// Both axes use the height ratio, so the fog fills the screen height without stretching.
		mistSprite.scale = new Vector3(ratioH,ratioH,1);
		
		mistSprite2.scale = new Vector3(ratioH,ratioH,1);
	
		width = mistSprite.GetComponent<Collider>().bounds.size.x;
		height = mistSprite.GetComponent<Collider>().bounds.size.y;
		
		// With a 1600-wide sprite on a 1280 screen, defaultX is -160 and mistMaxOffset is -80.
		defaultX = (screenW - width) / 2;
		
		mistMaxOffset = defaultX * 0.5f;
				
		mistSprite.transform.position = new Vector3(defaultX,height,mistZ);
		mistSprite2.transform.position = new Vector3(defaultX,height+height,mistZ);
		
		bounds = Camera.main.GetComponent<cameraScript>().getCameraBounds();
		
		// The level wraps through the fogColor array, so level 5 with three colors uses entry 2.
		mistSprite.color = CommonScript.Instance.levelSetup.fogColor[X.i.Level % CommonScript.Instance.levelSetup.fogColor.Length];
		mistSprite2.color = CommonScript.Instance.levelSetup.fogColor[X.i.Level % CommonScript.Instance.levelSetup.fogColor.Length];
		
		_mist1Transform = mistSprite.transform;
		_mist2Transform = mistSprite2.transform;
		_containerTransform = CommonScript.Instance.UIContainer.transform;
		_cameraTransform = Camera.main.transform;
		_cmn = CommonScript.Instance;
		
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(mistSprite2.gameObject.GetComponent<Collider>());
	}
	
	void Update () {

		// The factor scaledDelta*60 gives per-frame steps at 60 fps: with speed 36, both scale
		// factors at 1 and delta 1/60, the container moves 2 per frame.
		containerMoveY += _cmn.speed / 18  * _cmn.gameTimeScale * _cmn.ratioW *_cmn.scaledDelta*60;
		_cmn.fake3DmoveY = containerMoveY;
	
		// A camera X of 1000 shifts the fog by half of mistMaxOffset.
		cameraDeltaX = _cameraTransform.position.x / 2000  * mistMaxOffset;
		_cmn.fake3DmoveX = cameraDeltaX;		
		
		moveY += _cmn.speed * 3 * _cmn.scaledDelta;		
		_mist1Transform.position = new Vector3(defaultX + cameraDeltaX,height-moveY,mistZ);
		
		_mist2Transform.position = new Vector3(defaultX + cameraDeltaX,height*2 - moveY,mistZ);	
		
		_containerTransform.position = new Vector3(defaultX + cameraDeltaX,-containerMoveY,1);
		
		// The tk2d camera rises by the same amount the container sinks, and its X offset is
		// mirrored.
		_cmn.tk2Dcam.position = new Vector3(-cameraDeltaX,containerMoveY,-10);
		
		// Each sprite is one screen high, so subtracting screenH keeps the pair tiled: on a 720
		// screen, 725 becomes 5.
		if(moveY >= screenH)
			moveY -= screenH;
		
	}
}
