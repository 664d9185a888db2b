/*
 * Drives one door. An anim door stays idle until the camera comes within activeDistance along Z,
 * then plays its animation, with the door_open clip's speed following the game time scale each
 * frame. shake plays the door's audio at a volume that falls off with distance, restarts the
 * sparks and shakes the camera.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
	public enum DoorType
	{
		anim,
		shoot,
		fix,
		passage}

	;

	public DoorType doorType;
	Animation anim;
	GameObject sparks;
	private Transform _transform;
	public float activeDistance = 5000f;
	private bool active;
	private float soundRange = 13000f;

	void Start ()
	{
		if (doorType == DoorType.anim) {
			sparks = gameObject.transform.FindChild ("sparks").gameObject;
			if (sparks) {
				sparks.SetActive (false);
			}
		}
		_transform = transform;
	}

	void Awake ()
	{
		_transform = transform;
	}

	void Update ()
	{
		if (doorType == DoorType.anim) {
			if (!active) {
				if (Mathf.Abs (CommonScript.Instance.camScript.transform.position.z - _transform.position.z) <= activeDistance) {
					active = true;
					anim = gameObject.GetComponent<Animation> ();
					anim.Play ();
					anim.playAutomatically = true;
				}
			} else {
				anim ["door_open"].speed = CommonScript.Instance.gameTimeScale;
			}

		}
	}

	public void shake ()
	{
		float distance = Mathf.Abs (CommonScript.Instance.camScript.transform.position.z - _transform.position.z);
		// Volume is (13000 - distance) / 13000, so a door 6500 away plays at 0.5 and anything past
		// 13000 is silent.
		if (distance > soundRange) {
			distance = soundRange;
		}
		gameObject.GetComponent<AudioSource> ().volume = ((soundRange - distance) / soundRange);
		gameObject.GetComponent<AudioSource> ().Play ();
		makeSparks ();
		CommonScript.Instance.camScript.shakeCam (0.2f, 5f);
	}

	public void makeSparks ()
	{
		// Turning the sparks off and on again restarts them, so each shake triggers a new burst;
		// only anim doors look up the sparks.
		if (sparks) {
			sparks.SetActive (false);
			sparks.SetActive (true);
		}
	}
}
