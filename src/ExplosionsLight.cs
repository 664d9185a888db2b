/*
 * Keeps an explosion light whose intensity decays by 10 percent each frame and rises by whatever
 * addIntensity adds.
 */
using UnityEngine;

public class ExplosionsLight : MonoBehaviour
{
	private Transform _transform;
	private Light _light;

	void Start ()
	{
		_transform = transform;
		_light = gameObject.GetComponent <Light> ();
	}

	void Update ()
	{
		_light.intensity = _light.intensity * 0.9f;
	}

	public void addIntensity (float _add)
	{
		_light.intensity += _add;
	}
}
