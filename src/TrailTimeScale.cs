/*
 * Caches the trail renderer's time and the particle emission rate on wake-up. Update does no work.
 */
using UnityEngine;

public class TrailTimeScale : MonoBehaviour {
	public ScaleType targetScale;

	private TrailRenderer trail;
	private ParticleSystem particles;
	private float time;
	private float rate;

	private CommonScript _cmn;

	void Start () {
	

	}

	void Awake()
	{
		_cmn = CommonScript.Instance;
		trail = gameObject.GetComponent<TrailRenderer> ();
		particles = gameObject.GetComponent<ParticleSystem> ();
		// Both a TrailRenderer and a ParticleSystem must be on this object, or these reads throw.
		time = trail.time;
		rate = particles.emissionRate;

	}
	void Update () 
	{
	}
}
