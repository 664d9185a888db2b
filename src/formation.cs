/*
 * Holds an array of node transforms set in the inspector; it has no behaviour of its own.
 */
using UnityEngine;

public class formation : MonoBehaviour {
public Transform[] nodes;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
