/*
 * Requires a MeshCollider. Its start method reads the object's Y position as flight altitude and
 * prints it, and its update method builds a camera ray through the mouse position and prints it.
 */
using UnityEngine;

[RequireComponent(typeof(MeshCollider))]
public class skuskaDragu : MonoBehaviour {
	
	private Vector3 screenPoint; 
	private Vector3 offset; 
	private float flightAlt;
	
	private void start () {
	
		flightAlt = gameObject.transform.position.y;
		
		print("altitude "+flightAlt);
	}
	
	private void update () {
	
		RaycastHit hit; 
		Ray touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		print("ray "+touchRay);
		
	}
}
