/*
 * Shows an explosion effect in screen space. When enabled, it turns its children back on, detaches
 * from its parent and converts its world position to screen pixels, shifted by the shared fake-3D
 * offset and placed at depth 40. It then hides itself after three seconds of scaled time.
 */
using UnityEngine;
using System.Collections.Generic;

public class _2DExplosion : MonoBehaviour, Explosion {

	[HideInInspector]
	public Vector3 size = new Vector3(1,1,1);
	float lifeTime = 0;
	List<GameObject> childrens = null;
	float z = 40;

	void Awake() {
		childrens = new List<GameObject>();
		childrens.Clear();
		foreach(Transform t in transform) {
			childrens.Add(t.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		
	}

	void OnEnable() {
		for (int i=0;i<childrens.Count;i++) {
			childrens[i].SetActive(true);
		}
		lifeTime = 0;
		transform.parent=null;

		Vector2 point = Camera.main.WorldToScreenPoint(transform.position);
		transform.position = new Vector3( point.x-CommonScript.Instance.fake3DmoveX, point.y+CommonScript.Instance.fake3DmoveY , z);
	}
	
	// Update is called once per frame
	void Update () {
		lifeTime += CommonScript.Instance.scaledDelta ;
		// Lifetime uses the game's scaled delta, so slowed or paused time lengthens the effect.
		if (lifeTime>3) {
			gameObject.SetActive(false);
		}
	}

	public  void setSize(Vector3 _size){
		size = _size;
	}

	public Vector3 getSize(){
		return size;
	}
}
