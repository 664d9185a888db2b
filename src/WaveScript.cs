/*
 * Marks where a formation spawns. On wake it stays enabled only if the level check passes, may
 * mirror its spawn point, and creates an inactive WaveManager from the wave_manager prefab. When
 * its y/z position comes on screen, Update starts Generate. Generate configures the manager,
 * spawns up to WAVE_COUNT pooled enemies in one of six layouts with a short delay between each,
 * and then deactivates this object. generateWave builds the same layouts without delays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class WaveScript : MonoBehaviour {
	public  EnemyType 	enemyType;
	private Transform 	spawnTransform;
	public GameObject   wave_manager;

	[HideInInspector]
	public WaveManager  wave_manager_script;
	[HideInInspector]
	public WaveType 	waveType;
	public BonusType    bonusType=BonusType.NONE;
	[HideInInspector]
	public int			ActiveLevel;
	[HideInInspector]
	public LifeTime 	lifeTime;

	[HideInInspector]
	public float 		waveSpacing=750;
	[HideInInspector]
	public float		waveSpeed;
	[HideInInspector]
	public int 			enemyHealth;
	[HideInInspector]
	public int 			WAVE_COUNT;
	[HideInInspector]
	public GameObject	tweenObject;

	[HideInInspector]
	public bool			randomMirroring=false;


	public List<GestureStruct> GestureList=new List<GestureStruct>(1);
	private bool trigerred;
	private bool generate;
	private Vector2 screenPos;
	private Transform _transform;
	private CommonScript _cmn;
	private float deltaTime;
	private int cnt;

	private GameObject manager;
	private GameObject spawnedEnemy;
	private GameObject spawnMarker;


	public int formationId=-1;
	public bool WinOnDisable=false;
	public bool addCityScript=true;

	private bool checkPos=true;
	private float delay=0.05f;

	void AddNew()
	{
		// A new entry has empty option arrays.
		GestureList.Add(new GestureStruct());
	}
	void Remove(int index)
	{
		GestureList.RemoveAt(index);
	}
	void Start () 
	{

	}
	void Awake()
	{
		_cmn=CommonScript.Instance;
		_transform=transform;

		// Enabled only when X.i.Level + 1 >= ActiveLevel; for example, ActiveLevel 3 needs Level 2
		// or more. Otherwise the component disables itself and never spawns.
		if(X.i.Level+1>=ActiveLevel)
			{
			_cmn=CommonScript.Instance;
			_transform=transform;
			spawnTransform=transform.FindChild("spawnPoint");

			// Half the time the spawn point is mirrored: local x and the y rotation are negated,
			// and SPIN gesture values flip sign to match.
			if (randomMirroring)
				{
					if(Random.Range(0,2)==0)
						{
						spawnTransform.localPosition=new Vector3(-spawnTransform.localPosition.x,spawnTransform.localPosition.y,spawnTransform.localPosition.z);
						spawnTransform.eulerAngles=new Vector3(spawnTransform.eulerAngles.x,-spawnTransform.eulerAngles.y,spawnTransform.eulerAngles.z);
						for(int i=0;i<GestureList.Count;i++)
						{
							if(GestureList[i].gesture== WaveGesture.SPIN)
							{
								GestureList[i].value=-GestureList[i].value;
							}
						}
					}
				}

				if(wave_manager)
				{
					// Instantiated at the origin and kept inactive until generation moves and
					// activates it. winOnDisable is copied across first.
					manager=Instantiate(wave_manager,new Vector3(0,0,0),Quaternion.identity) as GameObject;
					wave_manager_script=manager.GetComponent<WaveManager>();
					wave_manager_script.winOnDisable=WinOnDisable;
					manager.SetActive(false);
				}
				// Both are parented here. spawnMarker is moved to each slot and handed to the pool
				// as the spawn transform.
				spawnedEnemy=new GameObject();
				spawnMarker=new GameObject();
				spawnedEnemy.transform.parent=spawnMarker.transform.parent=_transform;
			}
		else
			enabled=false;
	}
	void generateWave()
	{
		deltaTime+=Time.deltaTime;
		GameObject ship;

		Vector3 pos;
		float x_inc=0;
		float z_inc=0;

		// Per-row offsets. F_1/F_3 step half a spacing sideways and a full spacing forward/back;
		// F_4/F_5 do the reverse; F_2 is a flat line; F_6 is a single z column.
		if(waveType==WaveType.F_1)
		{
			x_inc=waveSpacing/2;
			z_inc=waveSpacing;
		}
		else if (waveType==WaveType.F_2)
		{
			x_inc=waveSpacing;
			z_inc=0;		
		}	
		else if ( waveType==WaveType.F_3)	
		{
			x_inc=waveSpacing/2;
			z_inc=-waveSpacing;
		}
		else if (waveType==WaveType.F_4)
		{
			x_inc=waveSpacing;
			z_inc=waveSpacing/2;		
		}
		else if ( waveType==WaveType.F_5)	
		{
			x_inc=waveSpacing;
			z_inc=-waveSpacing/2;
		}
		else if ( waveType==WaveType.F_6)	
		{
			z_inc=waveSpacing;
		}

		float x=0;
		float z=0;
		float spawn_x=spawnTransform.position.x;
		float spawn_y=spawnTransform.position.y;
		float spawn_z=spawnTransform.position.z;
		pos=new Vector3(spawn_x,spawn_y,spawn_z);
		
		manager.SetActive(true);
		manager.transform.position=pos;
		wave_manager_script.setSpeed(waveSpeed);
		wave_manager_script.setType(waveType);
			      
		wave_manager_script.setHealth(enemyHealth);
		wave_manager_script.setBonus(bonusType);
		wave_manager_script.setWaveSpacing(waveSpacing);	
		if(GestureList!=null)
		{
			wave_manager_script.setGestures(GestureList.ToArray());
		}
		wave_manager_script.setLifeTime(lifeTime);
		manager.transform.rotation =spawnTransform.rotation;
		// F_6 places WAVE_COUNT slots in a column, each z_inc further along.
		if(waveType==WaveType.F_6)
		{
			Vector3 pos_;
			pos_.x=spawn_x;
			pos_.y=spawn_y;
			pos_.z=spawn_z;
			for (int i=0;i<WAVE_COUNT;i++)	
			{
				addEnemy(pos_);
				pos_.z+=z_inc;
			}

		}
		else
		{
			// The leader sits at the spawn point, then come three mirrored rows at ±x, each one
			// x_inc/z_inc further; this offers seven slots.
			Vector3 pos_;
			pos_.x=spawn_x;
			pos_.y=spawn_y;
			pos_.z=spawn_z;
			addEnemy(pos_);

			x+=x_inc;
			z+=z_inc;
			pos_.x=spawn_x+x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);
			
			pos_.x=spawn_x-x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);

			x+=x_inc;
			z+=z_inc;
			pos_.x=spawn_x+x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);
			
			pos_.x=spawn_x-x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);		

			x+=x_inc;
			z+=z_inc;
			pos_.x=spawn_x+x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);	
	
			pos_.x=spawn_x-x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);		
			
			generate=false;
		}
		destroy();
	}
	void addEnemy(Vector3 _pos )
	{
		spawnMarker.transform.position=_pos;
		// cnt counts every slot offered, so slots past WAVE_COUNT are skipped. A null from the
		// pool still uses up a slot.
		if (cnt<WAVE_COUNT) 
			{
				spawnedEnemy=Pool. Instance.addEnemyFromPool(enemyType,spawnMarker.transform,-1);
				if(spawnedEnemy!=null)
				{
					EnemyScript script=spawnedEnemy.GetComponent<EnemyScript>();
					script.waveSpeed=waveSpeed;
					script.setEnemyType(enemyType);
					script.setOriginRotation(spawnTransform.eulerAngles);
					script.formationID=formationId;
					// Each spawned enemy is counted into its formation along with this wave's
					// bonus type.
					_cmn.formationManager.addToFormation(formationId,bonusType);

					// Turning each enemy about the spawn point by its y angle rotates the whole
					// layout with the spawn point.
					spawnedEnemy.transform.RotateAround(spawnTransform.position,Vector3.up,spawnTransform.eulerAngles.y);
					script.enableCityScript(addCityScript);
					wave_manager_script.formationId=formationId;
					// formationId is set first because addEnemy copies it onto the enemy.
					wave_manager_script.addEnemy(spawnedEnemy);
				}

			}

		cnt++;
	}

	void Update () {
		if (generate) 
				{
					// Clearing generate at once means the coroutine is started only once.
					StartCoroutine(Generate());
					generate=false;
				} 
				else
				{
					if(checkPos)
					{
						// Only y and z are tested, with x fixed at 0, and checkPos limits the
						// trigger to the first success.
						if(_cmn.isPoinInScreen(new Vector3(0,_transform.position.y,_transform.position.z)))
						{
							generate=true;
							checkPos=false;
						}
					}
				}
	}

	void destroy()
	{
		// Deactivation also stops coroutines running on this object, so in Generate it comes after
		// the last spawn. The manager is a separate object and stays active.
		gameObject.SetActive (false);
	}

	private IEnumerator Generate() {
		Debug.Log("GENERATING wave "+ transform.parent.name+"/"+transform.name);
		deltaTime+=Time.deltaTime;
		GameObject ship;

		Vector3 pos;
		float x_inc=0;
		float z_inc=0;
		
		// Same offset table as generateWave.
		if(waveType==WaveType.F_1)
		{
			x_inc=waveSpacing/2;
			z_inc=waveSpacing;
		}
		else if (waveType==WaveType.F_2)
		{
			x_inc=waveSpacing;
			z_inc=0;		
		}	
		else if ( waveType==WaveType.F_3)	
		{
			x_inc=waveSpacing/2;
			z_inc=-waveSpacing;
		}
		else if (waveType==WaveType.F_4)
		{
			x_inc=waveSpacing;
			z_inc=waveSpacing/2;		
		}
		else if ( waveType==WaveType.F_5)	
		{
			x_inc=waveSpacing;
			z_inc=-waveSpacing/2;
		}
		else if ( waveType==WaveType.F_6)	
		{
			z_inc=waveSpacing;
		}
		
		float x=0;
		float z=0;
		float spawn_x=spawnTransform.position.x;
		float spawn_y=spawnTransform.position.y;
		float spawn_z=spawnTransform.position.z;
		pos=new Vector3(spawn_x,spawn_y,spawn_z);
		
		manager.SetActive(true);
		manager.transform.position=pos;
		wave_manager_script.setSpeed(waveSpeed);
		wave_manager_script.setType(waveType);
		
		// Health per enemy type comes from PlayerData, replacing enemyHealth. Other types keep the
		// current enemyHealth.
		if(enemyType==EnemyType.ENEMY_1)
		{
			enemyHealth=PlayerData.scoutHP;
		}
		else if(enemyType==EnemyType.ENEMY_2a)
		{
			enemyHealth=PlayerData.fighterHP;
		}
		else if(enemyType==EnemyType.ENEMY_3)
		{
			enemyHealth=PlayerData.missileCruiserHP;
		}
		else if(enemyType==EnemyType.INTERCEPTOR)
		{
			enemyHealth=PlayerData.interceptorHP;
		}
		else if(enemyType==EnemyType.MINE_CRUISER)
		{
			enemyHealth=PlayerData.mineCruiserHP;
		}
		
		wave_manager_script.setHealth(enemyHealth);
		wave_manager_script.setBonus(bonusType);
		wave_manager_script.setWaveSpacing(waveSpacing);	
		if(GestureList!=null)
		{
			wave_manager_script.setGestures(GestureList.ToArray());
		}
		wave_manager_script.setLifeTime(lifeTime);
		manager.transform.rotation =spawnTransform.rotation;
		if(waveType==WaveType.F_6)
		{
			Vector3 pos_;
			pos_.x=spawn_x;
			pos_.y=spawn_y;
			pos_.z=spawn_z;
				for ( int i=0;i<WAVE_COUNT;i++)	
				{
					addEnemy(pos_);
					pos_.z+=z_inc;
					// Spawns are spaced by delay (0.05 s). WaitForSeconds counts scaled game time.
					yield return new WaitForSeconds(delay);
				}
			
		}
		else
		{
			Vector3 pos_;
			pos_.x=spawn_x;
			pos_.y=spawn_y;
			pos_.z=spawn_z;
			// Example: F_1 with spacing 750 gives x_inc 375 and z_inc 750. The rows land at x
			// ±375, ±750, ±1125 and z +750, +1500, +2250 from the spawn point.
			addEnemy(pos_);
			yield return new WaitForSeconds(delay);
			x+=x_inc;
			z+=z_inc;
			pos_.x=spawn_x+x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);
			yield return new WaitForSeconds(delay);
			pos_.x=spawn_x-x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);
			yield return new WaitForSeconds(delay);
			x+=x_inc;
			z+=z_inc;
			pos_.x=spawn_x+x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);
			yield return new WaitForSeconds(delay);
			pos_.x=spawn_x-x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);
			yield return new WaitForSeconds(delay);
			x+=x_inc;
			z+=z_inc;
			pos_.x=spawn_x+x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);
			yield return new WaitForSeconds(delay);
			pos_.x=spawn_x-x;
			pos_.y=spawn_y;
			pos_.z=spawn_z+z;
			addEnemy(pos_);		
			yield return new WaitForSeconds(delay);
			generate=false;
		}
		destroy();
	}
}
