/*
 * Moves GameObjects to local positions one after another, running each phase as a coroutine on the
 * given MonoBehaviour. Phases are kept on stacks, so they run in reverse order of the addPhase
 * calls, each easing for duration seconds before the next starts.
 */
using System.Collections;
using UnityEngine;

public class CustomAnimation
{
	private int currentPhase;
	private int phases;
	private Stack targetsForPhases = new Stack();
	private Stack vectorsForPhases = new Stack();
	private float duration;
	private GameObject lastObj;
	private MonoBehaviour runtime;
	private int phaseCounter = 0;
	private Vector3 lastVec = Vector3.zero;

	public CustomAnimation (float _duration, MonoBehaviour _runtime)
	{
		duration = _duration;
		runtime = _runtime;
	}

	public void addPhase(GameObject obj, Vector3 targetPos)
	{
		targetsForPhases.Push(obj);
		vectorsForPhases.Push(targetPos);
		phaseCounter++;		
	}

	public void start()
	{
		nextPhase ();
	}

	private void nextPhase()
	{
		if (targetsForPhases.Count == 0) {
			return;		
		}

		lastObj = targetsForPhases.Pop () as GameObject;
		lastVec = (Vector3)vectorsForPhases.Pop ();

		// A null object skips its phase and also ends the chain, because nextPhase is not called
		// again.
		if (lastObj != null) {		
			runtime.StartCoroutine(doLoop());		
		}
	}

	private IEnumerator doLoop()
	{
		float t = 0;
		while (t < duration) {
			// Covers a fixed fraction of the remaining distance each frame, so the target may not
			// be reached exactly when duration ends.
			lastObj.transform.localPosition = Vector3.Lerp(lastObj.transform.localPosition, lastVec, Time.deltaTime * 5);
			yield return null;
			t += Time.deltaTime;
		}
		nextPhase ();
	}


}
