/*
 * Runs a force field guarded by a hackable terminal. It waits until the player is within 13000 Z
 * units, then shows the label and plays the terminal animation. While the player stays within
 * activeRange on both X and Z, beams from the rotor's linePos children reach the player and a
 * timer counts toward 5 scaled seconds; leaving range resets it, and passing 5 turns off the field
 * and its 2D collider for good. Rotor speed, sound and field tint all follow rotation_speed, which
 * ramps up to its maximum while the field is live and down to zero after that.
 */
using UnityEngine;

public class forceField : MonoBehaviour {
	private GameObject field;
	private GameObject field_top;
	private GameObject terminal;
	private GameObject _2Dcollider;
	private Transform _transform;
	private Transform _rotor_transform;

	private Transform[] linePos;
	private Material[] field_material;
	private GameObject terminal_field_material;

	private Animation terminalAnimation;
	
	private float max_rotation_speed = 5f;
	private float anim_speed = 0.1f;
	private float rotation_speed;
	private bool waitingForPlayer = true;
	private bool active;
	private float activeTime;
	private bool deactivated;

	private LineRenderer[] lineRender;
	private AudioSource[] sound;
	
	private string hackProgress = string.Empty;
	private tk2dTextMesh hackTitle;
	private CommonScript _cmn;
	private float scaledDeltaTime;
	private Vector2 texture_offset_1 = new Vector2(0, 0);
	private Vector2 texture_offset_2 = new Vector2(0, 0);

	public float activeRange = 5000;


	void Awake () {
		_cmn = CommonScript.Instance;
		_transform = transform;
		field_top = _transform.FindChild("Field_force_top").gameObject;
		field = _transform.FindChild("Field_force").gameObject;
		_2Dcollider = _transform.FindChild("2D_collider").gameObject;
	        hackTitle = _transform.FindChild("hackTitle").gameObject.GetComponent<tk2dTextMesh>();

		// ratioW is recomputed from the current screen width and written back to the shared
		// CommonScript before it scales the label.
		_cmn.ratioW = Screen.width/_cmn.referW;
		hackTitle.scale = new Vector3(hackTitle.scale.x * _cmn.ratioW, hackTitle.scale.y * _cmn.ratioW, hackTitle.scale.z);

		field_material = field.GetComponent<Renderer>().materials;
		// Update overwrites this offset on its first frame with its own offsets, which start at
		// zero.
		field_material[0].SetTextureOffset("_MainTex", new Vector2(0.5f, 0.7f));
		terminal = _transform.FindChild("terminal").gameObject;
		_rotor_transform = terminal.transform.FindChild("rotor").transform;
		terminal_field_material = _rotor_transform.transform.FindChild("field").gameObject;
		terminalAnimation = gameObject.GetComponent<Animation>();
		// User animation to start terminal
		terminalAnimation["terminal_start"].speed = -1;
		sound = gameObject.GetComponents<AudioSource>();
		sound[0].volume = 0;
		
		// Initializing LineRenderer array, looking for linePos objects
		linePos = new Transform[4];
		// Both arrays hold four entries and counter fills them in child order; Update loops over
		// all four, so each slot needs a linePos child.
		lineRender = new LineRenderer[4];
		int counter = 0;
		foreach (Transform child in _rotor_transform) {
			if (child.name == "linePos"){
				// If a linePosObject was found
				linePos[counter] = child;
				linePos[counter].gameObject.AddComponent<LineRenderer>();
				lineRender[counter] = linePos[counter].gameObject.GetComponent<LineRenderer>();
				lineRender[counter].SetWidth(30,50);
				lineRender[counter].material = field_material[0];
				counter++;
			}
		}
	}
	void OnEnable(){
		if (sound[0] && !sound[0].isPlaying) sound[0].Play();
		hackTitle.GetComponent<Renderer>().enabled = false;
	}

	void Update () {

		// The label follows the rotor's screen position at depth 4.
		Vector2 point = (Vector2)Camera.main.WorldToScreenPoint(_rotor_transform.position);
		hackTitle.transform.position = new Vector3(point.x, point.y, 4);

		// Volume and pitch both equal the rotor's speed fraction: 0 when stopped, 1 at the maximum
		// of 5.
		sound[0].volume = rotation_speed/max_rotation_speed;
		sound[0].pitch = rotation_speed/max_rotation_speed;
		Color lineRender_color = terminal_field_material.GetComponent<Renderer>().material.GetColor("_TintColor");

		scaledDeltaTime = _cmn.scaledDelta;

		// The first field texture scrolls up and right, the second up and left, each by 0.1 per
		// scaled second.
		float addOffset = anim_speed * scaledDeltaTime;

		if (field_material[0]){
			texture_offset_1.x += addOffset;
			texture_offset_1.y += addOffset;
			field_material[0].SetTextureOffset("_MainTex", texture_offset_1);
		}

		if (field_material[1]){
			texture_offset_2.x -= addOffset;
			texture_offset_2.y += addOffset;
			field_material[1].SetTextureOffset("_MainTex", texture_offset_2);
		}

		if (_cmn.gameTimeScale != 0){
			// This keeps the sign of the animation speed and sets its size to the game time scale.
			// Skipping it at zero keeps speed from becoming 0, which would make the next division
			// by its absolute value give NaN.
			terminalAnimation["terminal_start"].speed = _cmn.gameTimeScale * (terminalAnimation["terminal_start"].speed / Mathf.Abs(terminalAnimation["terminal_start"].speed));
		}

		if (waitingForPlayer){
			// waitingForPlayer clears on the first frame within 13000 Z units, so activation
			// happens once.
			if (Mathf.Abs(_transform.position.z - _cmn.playerScript.transform.position.z) < 13000f)
			{
			        hackTitle.GetComponent<Renderer>().enabled = true;
				waitingForPlayer = false;
				activateTerminal();
			}
			
		}else{
			
			if (playerInRange() && !deactivated){
				// activeTime is zero on the first frame in range, so the start sound plays once
				// per hacking attempt.
				if (activeTime == 0) sound[1].Play();
				hackTitle.text = "Hacking";
				// activeTime % 5 is a float, so the dots count up with time: at 2.3, i runs 0, 1,
				// 2 and the label reads "Hacking...".
				for (int i = 0; i < activeTime % 5; i++) hackTitle.text += ".";
				
				for (int i = 0; i < lineRender.Length; i++){
					lineRender[i].GetComponent<Renderer>().enabled = true;
					lineRender[i].SetPosition(0, linePos[i].position);
					// Each beam runs from its linePos to the player, takes the rotor field's tint
					// and gets a random texture offset every frame.
					lineRender[i].SetPosition(1, _cmn.playerScript._transform.position);
					lineRender[i].material.SetColor("_TintColor",lineRender_color);
					lineRender[i].GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(Random.Range(0f,1f),Random.Range(0f,1f)));
				}
				activeTime += scaledDeltaTime;
				// Player is in range of the terminal and it's active... so after 5 seconds deactivate it
				if (activeTime > 5){
					sound[3].Play();
				        hackTitle.GetComponent<Renderer>().enabled = false;
					deactivated = true;
					_2Dcollider.SetActive(false);
					for (int i = 0; i < lineRender.Length; i++){
						lineRender[i].GetComponent<Renderer>().enabled = false;
					}
				}
			}else
				if (!playerInRange()){
				hackTitle.text = "Hack";
				if ((activeTime > 0) && (!deactivated)) sound[2].Play();
				
				activeTime = 0;
				   for (int i = 0; i < lineRender.Length; i++){
					lineRender[i].GetComponent<Renderer>().enabled = false;
				}
			}
			if (deactivated){
				Color field_color = field.GetComponent<Renderer>().material.GetColor("_TintColor");
				field_color.a = Mathf.Lerp(field_color.a, 0, 4f * scaledDeltaTime);
				field.GetComponent<Renderer>().materials[0].SetColor("_TintColor",field_color);
				field.GetComponent<Renderer>().materials[1].SetColor("_TintColor",field_color);
				field_top.GetComponent<Renderer>().materials[0].SetColor("_TintColor",field_color);

				if (rotation_speed > 0){
					// Ramping by max_rotation_speed per scaled second takes the rotor from 5 to 0,
					// or 0 to 5, in one scaled second, clamped at each end.
					rotation_speed -= max_rotation_speed * scaledDeltaTime;
					if (rotation_speed < 0) rotation_speed = 0;	
				}
			}else
			if (rotation_speed < max_rotation_speed){
				rotation_speed += max_rotation_speed * scaledDeltaTime;
				if (rotation_speed > max_rotation_speed) rotation_speed = max_rotation_speed;
			}
		}
		// The shared alpha is 0.2 times the speed fraction: at half speed, 2.5, it is 0.1. It goes
		// to the rotor field, both field materials and the top.
		lineRender_color.a = (rotation_speed/max_rotation_speed) * 0.2f;
		
		terminal_field_material.GetComponent<Renderer>().material.SetColor("_TintColor",lineRender_color);
		field.GetComponent<Renderer>().materials[0].SetColor("_TintColor",lineRender_color);
		field.GetComponent<Renderer>().materials[1].SetColor("_TintColor",lineRender_color);
		field_top.GetComponent<Renderer>().materials[0].SetColor("_TintColor",lineRender_color);
		// This turns by rotation_speed degrees per frame, scaled by gameTimeScale but not by frame
		// time.
		_rotor_transform.Rotate(0,rotation_speed*_cmn.gameTimeScale,0);
	}

	/// <summary>
	/// In range means within activeRange on Z and on X separately, which makes a square rather than
	/// a circle.
	/// </summary>
	private bool playerInRange(){
		if (Mathf.Abs(_cmn.playerScript._transform.position.z - terminal.transform.position.z) < activeRange)
			if (Mathf.Abs(_cmn.playerScript._transform.position.x - terminal.transform.position.x) < activeRange
			){
				return true;
			}
		return false;
	}
	private void activateTerminal(){
		startAnimation();
	}
	private void deactivateTerminal(){
		
		if (terminalAnimation["terminal_start"].time == 0) terminalAnimation["terminal_start"].time = terminalAnimation["terminal_start"].length;
		terminalAnimation["terminal_start"].speed = (terminalAnimation["terminal_start"].speed) * -1;
		active = false;
		startAnimation();
	}
	
	/// <summary>
	/// Each call reverses the clip's direction, rewinds it to 0 if it sits at its end, and plays
	/// terminal_start.
	/// </summary>
	public void startAnimation(){
		if (terminalAnimation["terminal_start"].time == terminalAnimation["terminal_start"].length) terminalAnimation["terminal_start"].time = 0;
		terminalAnimation["terminal_start"].speed = (terminalAnimation["terminal_start"].speed) * -1;
		active = true;
		terminalAnimation.Play("terminal_start");
	}
}
