// The part of an enemy that knows its kind: it runs the options of its gestures and its own destruction.
using UnityEngine;
using System.Collections;

public interface EnemySpecial {
	void specialAction(GestureOption type);
	IEnumerator Destroy(GameObject obj);
}
