/*
 * Carries three inspector-set values: generate, cityLocal (true by default) and interval.
 */
using UnityEngine;

public class randomGeneratorNode : MonoBehaviour {
	
	public bool generate;
	public bool cityLocal = true;
	public float interval;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update () {
	}
}
