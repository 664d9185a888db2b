/*
 * Emits sparks for 0.4 seconds each time the object is enabled, so toggling it off and on replays
 * the burst; the emitter is fetched on the spot if OnEnable runs before Start.
 */
using UnityEngine;
using System.Collections;

public class DoorSparks : MonoBehaviour
{
	ParticleEmitter sparks;
	void Start ()
	{
		sparks = gameObject.GetComponent<ParticleEmitter> ();
	}

	void OnEnable ()
	{
		StartCoroutine ("Emit");
	}

	void Update ()
	{

	}

	IEnumerator Emit ()
	{
		if (sparks) {
			sparks.emit = true;
			yield return new WaitForSeconds (0.4f);
			sparks.emit = false;
		} else {
			sparks = gameObject.GetComponent<ParticleEmitter> ();
			sparks.emit = true;
			yield return new WaitForSeconds (0.4f);
			sparks.emit = false;
		}
	}
}
