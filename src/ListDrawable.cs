/*
 * Something that hands out its GameObject together with its width and height.
 */
using UnityEngine;

public interface ListDrawable {
	GameObject getGO();
	float getWidth();
	float getHeight();
}
