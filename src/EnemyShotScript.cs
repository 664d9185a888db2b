/*
 * Moves an enemy shot forward along its local Z at shotSpeed scaled by the game time scale, and
 * deactivates it on a hit or when it leaves the play bounds.
 */
using UnityEngine;

public class EnemyShotScript : MonoBehaviour
{
	RaycastHit rayHit;
	public float shotSpeed;
	public GameObject explode;
	public LayerMask layerMask;
	Transform _transform;
	float timeScale = 1f;

	void Start ()
	{

	}

	void Awake ()
	{
		_transform = gameObject.transform;
		gameObject.AddComponent<cityScript> ();
	}

	void Update ()
	{
		timeScale = CommonScript.Instance.gameTimeScale;
		// Casts from the camera through the shot's screen position, so anything on layerMask
		// covering the shot on screen counts as a hit, whatever its depth. A player hit takes 10
		// damage and spawns an explosion at the hit point.
		Ray checkDoor = Camera.main.ScreenPointToRay (Camera.main.WorldToScreenPoint (_transform.position));
		if (Physics.Raycast (checkDoor, out rayHit, 100000f, layerMask)) {
			
			PlayerScript colliderPlayerScript = rayHit.collider.GetComponent <PlayerScript> ();
			if (colliderPlayerScript) {
				colliderPlayerScript.hit (10f);
				CommonScript.Instance.addExplosion (rayHit.point, 1000f, ExplosionType.SHOT);
			}
			
			Destroy ();
		}
		//TopWall
		if (_transform.position.z < -5000f) {
			Destroy ();
		}
		//EnemyDespawn
		if (_transform.position.z > 10000f) {
			Destroy ();
		}
		//Cut Off Horizontal
		if (_transform.position.x < -10000f) {
			Destroy ();
		}
		if (_transform.position.x > 10000f) {
			Destroy ();
		}
		
		_transform.Translate (0, 0, Time.deltaTime * timeScale * shotSpeed);
	}

	/// <summary>
	/// Deactivates the object rather than destroying it.
	/// </summary>
	void Destroy ()
	{
        gameObject.SetActive (false);
	}
}
