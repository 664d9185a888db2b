/*
 * Requires a MeshCollider. Its Start reads the object's Y position as flight altitude and
 * prints it, and its Update builds a camera ray through the mouse position and prints it.
 */
using UnityEngine;

[RequireComponent(typeof(MeshCollider))]
public class skuskaDragu : MonoBehaviour {
	
	private Vector3 screenPoint; 
	private Vector3 offset; 
	private float flightAlt;
	
	private void Start () {
	
		flightAlt = gameObject.transform.position.y;
		
		print("altitude "+flightAlt);
	}
	
	private void Update () {
	
		RaycastHit hit; 
		Ray touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		print("ray "+touchRay);
		
	}
}
