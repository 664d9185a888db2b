/// <summary>
/// Keeps a GUITexture overlay centred on the player's screen position, making it larger near the
/// bottom of the screen. Its alpha comes from the player's shield and from recent hits.
/// </summary>
public class PlayerUI : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject player;
	public UnityEngine.GameObject player_model;
	private PlayerScript playerScript;
	public UnityEngine.Camera camera;

	private UnityEngine.Vector3 playerPosition;

	private UnityEngine.GUITexture myGUITexture;

	private float width;
	private float height;

	private float ratioW;
	private float ratioH;

	private float MaxSize = 370;
	private float MinSize = 220;

	private float alpha;

	public PlayerUI(){}

	private void Start()
	{
	}

	private void Awake()
	{
		myGUITexture = base.gameObject.GetComponent("GUITexture") as UnityEngine.GUITexture;
		playerScript = player_model.GetComponent<PlayerScript>();
		// Width ratio to the reference resolution; only ratioW is used to scale the overlay size.
		ratioW = UnityEngine.Screen.width / CommonScript.Instance.referW;
		ratioH = UnityEngine.Screen.height / CommonScript.Instance.referH;
	}

	private void Update()
	{
		// Full alpha while the player's hit flash is active, then fading at 2 per second.
		if (playerScript.hitCounter > 0f)
		{
			alpha = 1f;
		}
		else
		{
			alpha -= UnityEngine.Time.deltaTime * 2f;
		}

		playerPosition = camera.WorldToScreenPoint(player.transform.position);
		// Size runs from 370 at the bottom of the screen to 220 at the top, times ratioW; halfway
		// up it is 295.
		float size = (MaxSize - (MaxSize - MinSize) * (playerPosition.y / UnityEngine.Screen.height)) * ratioW;
		myGUITexture.pixelInset = new UnityEngine.Rect(
			playerPosition.x - UnityEngine.Screen.width / 2f - size / 2f,
			playerPosition.y - UnityEngine.Screen.height / 2f - size / 2f,
			size,
			size);

		UnityEngine.Color color = myGUITexture.color;
		// The shield divided by 100 sets the base opacity, so a shield of 50 at full flash gives
		// an alpha of 0.5.
		color.a = playerScript.shield / 100f * alpha;
		myGUITexture.color = color;
	}
}
