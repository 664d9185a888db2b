/*
 * Spawns the explode prefab at 0.3 scale on any collision, then deactivates itself and moves to
 * nullPos instead of being removed from the scene. Enabling it again records its current scale as
 * targetScale and shrinks it to zero.
 */
using UnityEngine;

public class shotScript : MonoBehaviour {
	
	public GameObject explode;  
	public float shotSpeed;
	public Vector3 nullPos = new Vector3(0,0,0);	
	
	private Transform _transform;
	private RaycastHit rayHit;
	private PlayerScript playerScript;
	private float timeScale = 1f;
	private float targetScale;
	public LayerMask layerMask;
	// Use this for initialization
	void Start () {
		playerScript = CommonScript.Instance.playerScript;
		_transform = gameObject.transform;
	}
	
	void OnEnable()
	{
		// OnEnable runs before Start, so on the first enable _transform is still null and only
		// gets cached here; the scale capture and reset happen only on later enables.
		if(_transform)
		{
			targetScale = _transform.localScale.x;
			_transform.localScale = new Vector3(0,0,0); 
		} else
		{
			_transform = gameObject.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		// The instance appears at the shot's position with no rotation, and its prefab scale is
		// overridden.
		GameObject _explode = Instantiate(explode,_transform.position,Quaternion.identity) as GameObject;
		_explode.transform.localScale = new Vector3(.3f,.3f,.3f);
		// Calls this class's own Destroy, not Object.Destroy.
		Destroy();
	}
	
	
	
	private void updateScale()
	{
		if (_transform.localScale.x < targetScale )
		{
			float _new_scale = transform.localScale.x + Time.deltaTime * timeScale * 300;
			
			if (_new_scale > targetScale)
				_new_scale = targetScale;
			
			transform.localScale = new Vector3( _new_scale,  _new_scale,  _new_scale);
		}
	}
	
	private void Destroy()
	{
		gameObject.SetActive(false);
		_transform.position = nullPos;
	}
}
