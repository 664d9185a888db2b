/*
 * Flings a debris piece with a random impulse when it starts, holds its particle start speed at
 * -1000 every frame, and destroys it together with its children after four seconds.
 */
using UnityEngine;

public class ExplosionPart : MonoBehaviour
{

	private float life;
	void Start ()
	{
		float force = 500f;
		// The sideways components are 500 to 750 times a random value from -1 to 1; the upward
		// component is 500 to 999.
		transform.GetComponent <Rigidbody> ().AddRelativeForce (Random.Range (force, force + force / 2f) * Random.Range (-1f, 1f), (500 + Random.Range (0, 500)), Random.Range (force, force + force / 2f) * Random.Range (-1f, 1f), ForceMode.Impulse);
	}

	void Update ()
	{
		transform.GetComponent <ParticleSystem> ().startSpeed = -1000f;
		life += Time.deltaTime;
		if (life > 4f) {
			Destroy ();
		}
	}

	private void Destroy ()
	{
		foreach (Transform trn in transform) {
			Object.Destroy (trn.gameObject);
		}
		Destroy (gameObject);
		Destroy (this);
	}
}
