/*
 * The cockpit glass over the screen. Its children are the cracks, from the first to the worst; crack
 * i of n shows while the player's health is below (n - i) / n of the maximum, so the first crack
 * comes with the first damage and all show at no health.
 */
using UnityEngine;

public class Glass : MonoBehaviour {

	public void updateCraks(float health, float max)
	{
		int count = transform.childCount;
		for (int i = 0; i < count; i++)
		{
			transform.GetChild(i).gameObject.SetActive(health < max * (count - i) / count);
		}
	}
}
