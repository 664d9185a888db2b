/*
 * Holds one formation's enemies and moves them together along -z. Each enemy is given its id,
 * health, speed, gestures and lifetime as it is added. Enemies report back through RemoveEnemy.
 * Ids are list indexes, renumbered after every add and removal, and the round ends when the count
 * hits zero with winOnDisable set.
 */
using UnityEngine;
using System.Collections.Generic;
public class WaveManager : MonoBehaviour 
{
	private WaveType 	waveType;
	private float 	waveSpeed;
	private float 	waveSpacing;
	/// <summary>
	/// Parallel lists: index i in enemy and enemyScript is the same enemy and is its id.
	/// </summary>
	private List<GameObject> enemy= new List<GameObject>();
	private List<EnemyScript> enemyScript= new List<EnemyScript>();
	private bool 	follow;
	private bool 	regroup;
	private int		lastCount;

	private int			health;
	private BonusType   bonusType;
	private GestureStruct[] gestures;
	private LifeTime 	lifeTime;
	private Vector3[]	gestureNode;
	private bool 	playerDestroy=true;
	[HideInInspector]
	public	bool winOnDisable;

	private CommonScript _cmn;
	[HideInInspector]
	public int formationId=-1;
	private void Awake()
	{
		_cmn=CommonScript.Instance;
	}

	void Update () {
		// The step is global speed times this wave's multiplier per frame, not multiplied by frame
		// time.
		gameObject.transform.Translate(0,0,-(_cmn.speed*waveSpeed));
	}

	void OnEnable()
	{
	}
	public void setType(WaveType type)
	{
		waveType=type;
	}
	public void setSpeed(float speed)
	{
		waveSpeed=speed;
	}
	public void addEnemy(GameObject _enemy)
	{
		_cmn.totalEnemies++;
		enemyScript.Add(_enemy.GetComponent<EnemyScript>());
		// The id is the index the enemy takes once appended to enemy below.
		enemyScript[enemyScript.Count-1].setId(enemy.Count);
		enemyScript[enemyScript.Count-1].addManager(this);
		enemyScript[enemyScript.Count-1].formationID=formationId;
		// Base health goes through getScaledValue with the health scale settings, then is
		// truncated to int.
		float health_=_cmn.getScaledValue(health,PlayerData.healthScaleStart,PlayerData.healthScalePercentage);
		enemyScript[enemyScript.Count-1].setHealth((int)health_);
		enemyScript[enemyScript.Count-1].setWaveSpeed(waveSpeed);

		// Alternates by order: 1st, 3rd... get -1 and 2nd, 4th... get +1. Example: enemy.Count 1
		// before adding gives 2 % 2 == 0, so +1.
		if((enemy.Count+1)% 2 == 0)
		{
			enemyScript[enemyScript.Count-1].interlaceVal=1;
		}
		else
		{
			enemyScript[enemyScript.Count-1].interlaceVal=-1;
		}

		if(gestures!=null)
		{
			enemyScript[enemyScript.Count-1].setGestures(gestures);
		}
		enemyScript[enemyScript.Count-1].setLifeTime(lifeTime);
		enemy.Add(_enemy);
		// lastCount is the live count used to detect the final removal.
		lastCount=enemy.Count;
		refreshIDs();
	}
	public void RemoveEnemy(int _id)
	{
		// An out-of-range id leaves the lists untouched but still decrements lastCount.
		if(_id<enemy.Count)
			{
			if (enemy.Count==1 && playerDestroy)
				{
				if (bonusType!=BonusType.NONE)
					{
					}
				}
				enemy.RemoveAt(_id);
				if(_id<enemyScript.Count)
					enemyScript.RemoveAt(_id);
			}

		refreshIDs();
		lastCount--;
		
		// Ends the round only when exactly zero remain and WaveScript copied WinOnDisable in.
		if (lastCount==0 && winOnDisable)
				_cmn.EndRound();
		
	}
	public void refreshIDs()
	{
		for (int i=0;i<enemy.Count;i++)
			{
				enemyScript[i].setId(i);
			}
	}
	public void setFollow(bool _follow)
	{
		follow=_follow;	
	}
	public void setRegruping(bool _regroup)
	{
		regroup=_regroup;	
	}
	public void setPlayerDestroy(bool _destroy)
	{
		playerDestroy=_destroy;	
	}
	public void setHealth(int _health)
	{
		health=_health;	
	}
	public void setBonus(BonusType _bonus)
	{
		bonusType=_bonus;	
	}
	public void setGestures(GestureStruct[] _gestures)
	{
		gestures=_gestures;
		// One node per gesture, each starting at (-9999, -9999, -9999) until setGestureNode writes
		// it.
		gestureNode =new Vector3[_gestures.Length];
		for(int i=0;i<gestureNode.Length;i++)
		{
			gestureNode[i]=new Vector3(-9999,-9999,-9999);
		}

	}
	public void setWaveSpacing( float _spacing)
	{
		waveSpacing=_spacing;	
	}
	public void setLifeTime(LifeTime _lifeTime)
	{
		lifeTime=_lifeTime;	
	}
	public void sortByX()
	{
	}
	/// <summary>
	/// id must be below the length of the gestures passed to setGestures, or indexing throws.
	/// </summary>
	public Vector3 getGestureNode(int id)
	{
		return gestureNode[id];
	}
	public void setGestureNode(int id, Vector3 _node)
	{
		gestureNode[id]=_node;
	}
}

[System.Serializable]
public class GestureStruct
{
	public WaveGesture       gesture;
	public float             value;
	/// <summary>
	/// Option arrays default to empty rather than null.
	/// </summary>
	public GestureOption[]	 option=new GestureOption[0];
	public float[]	 optionVal=new float[0];

}
