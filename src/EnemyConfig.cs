using UnityEngine;

public class EnemyConfig : MonoBehaviour 
{
	public float mass = 0.0f;
	// Use this for initialization
	void Start ()
	{
	}
	
	void Awake ()
	{
		if(mass>5.0f){
			mass=5.0f;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public float getMaxRandomAngle()
	{
		return (1.0f - mass/5.0f)*40.0f;
	}
	
	public float getMaxKnockRotation()
	{
		return (1.0f - mass/5.0f)*10.0f;
	}
}
