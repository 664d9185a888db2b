/*
 * Animates one explosion debris fragment. On each enable it reads the parent explosion's size,
 * returns to the explosion's origin, picks a random launch velocity and restarts its particle
 * trail. Each frame gravity pulls the velocity down, the trail shrinks as time runs out, the model
 * shrinks over the second half of its first second and hides after one second, and the whole
 * object disables itself after two seconds so it can be reused.
 */
using UnityEngine;
using System;

public class fragment : MonoBehaviour {

private ParticleSystem particles;
private ParticleEmitter emitter;
private Transform   _transform;
private CommonScript _cmn;
private Vector2 force;
private float duration;
private Transform model;
private float targetDuration = 1.0f;
private float maxForce = 550;
private float G = 300;
private float particleSize;
private Vector3 modelScale;
private Explosion explosionScript;
private float size;
private float scaledDelta;
private float progress;

	// Use this for initialization
	void Awake () {
	  _cmn = CommonScript.Instance;
	   _transform = transform;
	      explosionScript = _transform.parent.gameObject.GetComponent<_2DExplosion>();
	   // The x of getSize serves as one multiplier for particle size, emission rate, gravity and
	   // launch force.
	   size = explosionScript.getSize().x;
	   particles = gameObject.GetComponent<ParticleSystem>();
	   emitter = gameObject.GetComponent<ParticleEmitter>();
	   model = base.transform.FindChild("model");
  	   // modelScale is the model's world scale times ratioW, taken once here and reapplied as
  	   // local scale on every enable.
  	   modelScale = new Vector3(model.lossyScale.x*_cmn.ratioW, model.lossyScale.y*_cmn.ratioW, model.lossyScale.z*_cmn.ratioW);
	
	}

	void OnEnable(){
	    model.localScale = modelScale;
	    size = explosionScript.getSize().x;
	    model.localScale = modelScale;
	    particleSize = 25*_cmn.ratioW*size;
	    particles.startSize = particleSize;
	    particles.startLifetime = 1.5f;
	    particles.emissionRate = 35f*size;
	    if (particles) {
		particles.Clear();
		particles.time = 0;
		particles.Play();
	    }
	    G = 300*size;
	    // Horizontal force spans -0.8 to 0.5 of the scaled maximum, so fragments lean one way;
	    // vertical force is never downward. With ratioW and size at 1, x falls in -440..275 and y
	    // in 0..550.
	    force = new Vector2(UnityEngine.Random.Range(-(maxForce*_cmn.ratioW)*0.8f*size, (maxForce*_cmn.ratioW)*0.5f*size), UnityEngine.Random.Range(0,maxForce*_cmn.ratioW*size));
	    duration = 0;
	    _transform.localPosition = new Vector3(0,0,0);
	    
	    model.gameObject.SetActive(true);

	    progress = 0;
	}
	void OnDisable(){
	    particles.Clear();
	    particles.time = 0;
	    particles.Play();
	}

	
	// Update is called once per frame
	void Update () {
	    scaledDelta = _cmn.scaledDelta;
	    duration += scaledDelta;
	    // progress falls from 1 to 0 over one second: 0.75 at 0.25 s. Below 0.5 the model scale is
	    // progress*2, so it shrinks from full size to zero with no jump.
	    progress = 1 - duration/targetDuration;
	    
	    if (progress < 0) progress = 0;

	    
	    force.y -= G*scaledDelta;
	    _transform.Translate(scaledDelta*force.x, scaledDelta*force.y, 0);
	    
	    particles.startSize = particleSize*progress;
	    
	    if (progress < 0.5f) model.localScale = modelScale*progress*2;

	    if (duration > 1) model.gameObject.SetActive(false);
	    if (duration > 2) gameObject.SetActive(false);
	}
}
