/*
 * Blinks a child named light in groups. After startDelay, it keeps the light on for active
 * seconds, then off for blinkPause between blinks of a group and for pause after every blinkCount
 * blinks. All timing uses the game's scaled time.
 */
using UnityEngine;

public class beaconScript : MonoBehaviour {
	public float pause = 1f;
	public float active = 1f;
	public float blinkPause = 1f;
	public int  blinkCount = 2;
	public float startDelay = 0f;

	private bool isActive= true;
	private float duration = 0f;
	private int blinks = 0;
	GameObject light;
	CommonScript _cmn;

	// Use this for initialization
	void Awake () {
		light = transform.Find("light").gameObject;
		light.SetActive(false);
		isActive = true;

		_cmn = CommonScript.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		if (startDelay > 0) {
			startDelay -= _cmn.scaledDelta;
		} else {
			duration += _cmn.scaledDelta;

			if (isActive && duration > active) {
				blinks++;
				if (light)  light.SetActive(false);
				isActive = false;
				duration = 0;
				// Setting blinks back to zero selects the long pause next; for example, blinkCount
				// 2 gives on, short gap, on, long gap.
				if(blinks >= blinkCount) {
					blinks = 0;
				}
				
			}
			else if ( !isActive && blinks == 0 && duration > pause ) {
				if (light)  light.SetActive(true);
				isActive = true;
				duration = 0;
				
			} else if ( !isActive && blinks > 0 && duration > blinkPause ) {
				if (light)  light.SetActive(true);
				isActive = true;
				duration = 0;
			}
		}
	}
}
