/*
 * The look of the levels, set in the game scene: fogColor holds the fog colour of each level, which
 * MistScript gives its mist (levels past the last colour start again from the first).
 */
using UnityEngine;

public class LevelSetup : MonoBehaviour {

	public Color[] fogColor;
}
