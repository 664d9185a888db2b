using UnityEngine;

public class galaxy : MonoBehaviour {
		public galaxy (){}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		transform.Rotate(0, 0, 2.0f * Time.deltaTime);
	}
}
