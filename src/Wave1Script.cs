/*
 * Moves with the level each frame. Once anything enters its trigger, it spawns waveEnemyObject at
 * spawnPoint every INTERVAL seconds until WAVE_COUNT ships exist, then destroys its children and
 * itself.
 */
using UnityEngine;

public class Wave1Script : MonoBehaviour {
	public GameObject waveEnemyObject;
	public GameObject spawnPoint;

	private bool generate=false;

	public int WAVE_COUNT;
	public float INTERVAL;

	private int generatedObjects=0;
	private float deltaTime=0;
	private float lastTime;

	// Use this for initialization
	void Start () {
	
	}
	

	/// <summary>
	/// Any collider starts generation, and the flag stays set.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		generate=true;
	}
	void generateWave()
	{
		deltaTime+=Time.deltaTime;
		// The timer resets to 0 instead of subtracting INTERVAL, so any overshoot is dropped.
		if(deltaTime>INTERVAL)
		{
			GameObject ship;
			Vector3 pos= spawnPoint.transform.position;
			ship=Instantiate(waveEnemyObject,pos,Quaternion.identity) as GameObject;
			
			deltaTime=0;
			generatedObjects++;
			if(generatedObjects>=WAVE_COUNT)
			{
				destroy();
			}
		}       
		lastTime=Time.deltaTime;
	}
	void Update () {
		gameObject.transform.Translate(0,0,-CommonScript.Instance.speed);
		if(generate)	
			{
				generateWave();
			}
	}
	private void destroy()
	{
		foreach (Transform child in transform) {
			GameObject.Destroy(child.gameObject);
		}
		GameObject.Destroy(gameObject);
		GameObject.Destroy(this);
	}
}
