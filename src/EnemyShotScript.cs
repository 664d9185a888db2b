using UnityEngine;

public class EnemyShotScript : MonoBehaviour
{
	RaycastHit rayHit;
	public float shotSpeed;
	public GameObject explode;
	public LayerMask layerMask;
	Transform _Trnasform;
	float timeScale = 1f;

	void Start ()
	{

	}

	void Awake ()
	{
		_Trnasform = gameObject.transform;
		gameObject.AddComponent<cityScript> ();
	}

	void Update ()
	{
		timeScale = CommonScript.Instance.gameTimeScale;
		Ray checkDoor = Camera.main.ScreenPointToRay (Camera.main.WorldToScreenPoint (_Trnasform.position));
		if (Physics.Raycast (checkDoor, out rayHit, 100000f, layerMask)) {
			
			PlayerScript colliderPlayerScript = rayHit.collider.GetComponent <PlayerScript> ();
			if (colliderPlayerScript) {
				colliderPlayerScript.hit (10f);
				CommonScript.Instance.addExplosion (rayHit.point, 1000f, ExplosionType.SHOT);
			}
			
			Destroy ();
		}
		//TopWall
		if (_Trnasform.position.z < -5000f) {
			Destroy ();
		}
		//EnemyDespawn
		if (_Trnasform.position.z > 10000f) {
			Destroy ();
		}
		//Cut Off Horizontal
		if (_Trnasform.position.x < -10000f) {
			Destroy ();
		}
		if (_Trnasform.position.x > 10000f) {
			Destroy ();
		}
		
		_Trnasform.Translate (0, 0, Time.deltaTime * timeScale * shotSpeed);
	}

	void Destroy ()
	{
        gameObject.SetActive (false);
	}
}
