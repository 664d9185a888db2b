/*
 * Each frame, sets the attached particle system's playback speed to the shared game time scale.
 */
using UnityEngine;

public class smokeScript : MonoBehaviour
{
     Transform model;
     ParticleSystem partSystem;

     public smokeScript()
    {

    }

    void Start()
    {
		// Cached once here; Update needs a ParticleSystem on this same GameObject.
		partSystem = gameObject.GetComponent<ParticleSystem> ();
    }
		
	void Update ()
	{
		partSystem.playbackSpeed = CommonScript.Instance.gameTimeScale;
	}

}
