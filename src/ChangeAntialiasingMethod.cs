/*
 * Every two seconds, moves the anti-aliasing post effect on the same object to its next mode and
 * wraps back to 0 after mode 6.
 */
using UnityEngine;

public class ChangeAntialiasingMethod : MonoBehaviour {
	AntialiasingAsPostEffect script;
	float elapsedTime;
	float treshold=2f;
	void Start () {
		script=gameObject.GetComponent<AntialiasingAsPostEffect> ();
	}
	void Update () {
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= treshold) {
			elapsedTime=0f;
			script.mode=script.mode+1;
			if ((int)script.mode>6)
				script.mode=0;
		}
	}
}
