/*
 * Pushes a door wing along its local x and flashes it white with a self-illuminated shader for 0.1
 * s of game time whenever hit() is called. Doors whose parent DoorScript type is fix or passage
 * ignore hits.
 */
using UnityEngine;

public class door_wing : MonoBehaviour 
{
	/// <summary>
	/// Distance moved along local x for each accepted hit.
	/// </summary>
	public float hitMove = 0f;
	public float activeDistance = 0f;
	
	private Renderer renderer;
	private Color defaultColor;
	
	private Transform _transform;
	
	/// <summary>
	/// Remaining flash time; Update restores the normal look when it runs out.
	/// </summary>
	private float hitCounter = 0f;
	
	private Color blinkColor;
	private Shader defaultShader;
	private Shader blinkShader;

	private DoorScript doorScript;
	
	// Use this for initialization
	void Start () 
	{		
		renderer = gameObject.GetComponent<Renderer>();
		defaultColor = renderer.material.color;
		
		_transform = transform;
		
		blinkColor = new Color(1f, 1f, 1f, 1f);
		
		defaultShader = gameObject.GetComponent<Renderer>().material.shader;
		blinkShader = Shader.Find("Self-Illumin/Diffuse");

		doorScript = _transform.parent.gameObject.GetComponent<DoorScript>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Counts down in game time and restores the default colour and shader once, on the frame
		// the counter crosses zero.
		if (hitCounter > 0)
		{	
			hitCounter -= Time.deltaTime * CommonScript.Instance.gameTimeScale;
			
			if (hitCounter <= 0)
			{
				renderer.material.SetColor("_Color", defaultColor);
				renderer.material.shader = defaultShader;
			}
		}
	}
	
	public void hit()
	{
		if (doorScript.doorType != DoorScript.DoorType.fix	
		    && doorScript.doorType != DoorScript.DoorType.passage)
		{
			// Moves only while local x lies strictly inside ±3000, so a wing pushed past that
			// keeps flashing but stops moving.
			if (_transform.localPosition.x > -3000 && _transform.localPosition.x < 3000)
			{
				_transform.Translate(hitMove, 0, 0);
			}
			
			hitCounter = 0.1f;	
			
			renderer.material.shader = blinkShader;
			renderer.material.SetColor("_Color", blinkColor);
		}
	}
}
