/*
 * A hidden cannon waits until the camera comes within activationDistance along z, then plays its
 * own animation and sound once. Update raises its platform while movePlatform is set. The child
 * cannon's script stays disabled until activateCannon is called.
 */
using UnityEngine;

public class UndergroundCannon : MonoBehaviour {
	private CannonScript_1 cannonScript;
	private GameObject left_door;
	private GameObject right_door;
	private Transform _transform;
	private GameObject platform;

	public float activationDistance=1000;
	public float doorSpeed=10;

	private bool active;
	private bool opened;
	private bool movePlatform;
	private float scaledDelta;
	// Use this for initialization
	void Start () {
		_transform = transform;
		// Expects the child path platform/cannon_1 to carry CannonScript_1, which is disabled so
		// the cannon does nothing yet.
		cannonScript= _transform.FindChild("platform").FindChild("cannon_1").gameObject.GetComponent<CannonScript_1>();
		cannonScript.enabled=false;
		left_door=_transform.FindChild("Left").gameObject;
		right_door=_transform.FindChild("Right").gameObject;
		platform = _transform.FindChild("platform").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		// Multiplying by the game time scale makes the platform's rise follow it.
		scaledDelta=Time.deltaTime * CommonScript.Instance.gameTimeScale;
		if(active)
		{	
		if(movePlatform)
			{
			platform.transform.Translate(0,900*scaledDelta,0);
			// Within 200 units in y of the left door, the last step is undone and movement stops.
			if(Mathf.Abs(platform.transform.position.y - left_door.transform.position.y)<200)
				{
					platform.transform.Translate(0,-900*scaledDelta,0);
					movePlatform=false;
				}
			}
			else
			{

			}

		}
		else
		{
			// Only z distance is checked, and only while no animation plays. active is never
			// cleared, so this branch fires once.
			if (Mathf.Abs (_transform.position.z - CommonScript.Instance.camScript.transform.position.z) <= activationDistance && !gameObject.GetComponent<Animation>().isPlaying) 
			{
				active=true;
				gameObject.GetComponent<Animation>().Play();
				gameObject.GetComponent<AudioSource>().Play();
			}
		
		}
	}
	public void activateCannon()
	{
		cannonScript.enabled=true;
	}
}
