/*
 * Detects hits between pooled 2D shots and this object by comparing screen-space positions, and
 * deals ram damage between this object and the player ship. The collisionType field picks the
 * rule. POSITION tests shots against the damage script's screen position with fixed half-extents.
 * COLLIDER tests shots against a screen rectangle rebuilt every 0.1 s from the object's mesh, and
 * PLAYER tests enemy shots against the player. Update runs the shot checks before the ram check,
 * because the ram check reads the screenPos those checks last stored.
 */
using UnityEngine;
using System.Collections;

public class check2Dcollision : MonoBehaviour 
{
	public CollisionDetectionType	collisionType;
	public Vector2					colliderBounds;
	public Vector2					colliderOffset;
	/// <summary>
	/// Screen rectangle of the mesh stored as (minX, maxX, minY, maxY), rewritten by
	/// getColliderVertices.
	/// </summary>
	[HideInInspector]
	public Vector4					colliderQuad;
	
	private Transform				_transform;
	private IDamageable<float>		script;
	private EnemyScript				enemyScript;
	private CannonScript_1			cannonScript;
	private LamelScript				lamelScript;
	private Vector2					screenPos;
	private Vector3[]				colliderVertices;
	private Vector2					colliderCenter;
	private LineRenderer			debugLine;
	private MeshFilter				colliderMesh;
	private float					playerHitCounter;
	private CommonScript			_cmn;
	private Pool					_pool;
	private Camera					_camera;
	[HideInInspector]
	public bool						active;
	
	private bool					DEBUG = true;
	public bool						BodyCollision = true;

	/// <summary>
	/// Half-width and half-height used for POSITION hits: colliderBounds scaled by _cmn.ratioW in
	/// Awake.
	/// </summary>
	private float colBX;
	private float colBY;
	private Matrix4x4 thisMatrix;
	private Vector3[] vertices;
	private Vector2[] verticesScreenPos = new Vector2[4];

	/// <summary>
	/// Cooldown, in game time, between two ram hits on the player.
	/// </summary>
	private float playerHitDelay = 0.5f;
	
	// Player's Ship 2d colliders
	private Vector2					playerCollider = new Vector2(100f, 20f);
	
	/// <summary>
	/// Runs after Awake and resolves script again with more fallbacks for POSITION. In COLLIDER
	/// mode it takes LamelScript from the parent, so collider hits damage the parent object.
	/// </summary>
	void Start() 
	{
		_transform = transform;

		if (collisionType == CollisionDetectionType.POSITION) 
		{
			// Detect enemy/player script
			script = GetComponent<EnemyScript>();
			// Fallbacks are tried in order and the first component found wins.
			if (script == null) script = GetComponent<CannonScript_1>();
			if (script == null && _transform.parent) script = _transform.parent.gameObject.GetComponent<LamelScript>();
			if (script == null) script = _transform.gameObject.GetComponent<Mine>();
			if (script == null) script = _transform.gameObject.GetComponent<DestructableBuilding>();
			if (script == null) script = GetComponent<DestructablePart>();
		} 
		else if (collisionType == CollisionDetectionType.COLLIDER) 
		{
			// Detect player script
			if (script == null) script = _transform.parent.gameObject.GetComponent<LamelScript>();
			
			// Get collider
			colliderMesh = GetComponent<MeshFilter>();
			
			// Adds a LineRenderer with eight points so Update can trace the rectangle.
			if (DEBUG) 
			{
				gameObject.AddComponent<LineRenderer>();
				debugLine = gameObject.GetComponent<LineRenderer>();
				debugLine.SetVertexCount(8);
				debugLine.SetWidth(1f, 1f);
			}			
		} 
		else if (collisionType == CollisionDetectionType.PLAYER) 
		{
			script = GetComponent<PlayerScript>();
		}
    }

    /// <summary>
    /// Runs before OnEnable and Start, so the singletons, scaled sizes and script are ready for
    /// them.
    /// </summary>
    void Awake() 
	{
		_cmn = CommonScript.Instance;
		_pool = Pool.Instance;
		_camera = Camera.main;
						
		_transform = transform;

		if (collisionType == CollisionDetectionType.POSITION) 
		{
			// Detect enemy/player script
			script = GetComponent<EnemyScript>();
			if (script == null) script = GetComponent<CannonScript_1>();
			if (script == null) script = GetComponent<DestructablePart>();
		} 
		else if (collisionType == CollisionDetectionType.COLLIDER) 
		{
			// Get collider
			colliderMesh = GetComponent<MeshFilter>();
					
			if (DEBUG) debugLine = GetComponent<LineRenderer>();

			StartCoroutine("Update2DCollider");
		} 
		else if (collisionType == CollisionDetectionType.PLAYER) 
		{
			script = GetComponent<PlayerScript>();
		}

		// Both axes use the same ratioW factor, so the box keeps its proportions. Example: bounds
		// (40, 20) with ratioW 1.5 give colBX 60 and colBY 30.
		colBX = colliderBounds.x * _cmn.ratioW;
		colBY = colliderBounds.y * _cmn.ratioW;

		// Offset and player size are scaled in place, so this must run only once per instance.
		colliderOffset.x *= _cmn.ratioW;
		colliderOffset.y *= _cmn.ratioW;

		playerCollider.x *= _cmn.ratioW;
		playerCollider.y *= _cmn.ratioW;
    }

	void OnEnable()
	{
		if (collisionType == CollisionDetectionType.POSITION) 
		{
			
        } 
		else if (collisionType == CollisionDetectionType.COLLIDER) 
		{
			StartCoroutine(Update2DCollider());
	    }
	}

	void Update () 
	{
		if (gameObject.activeInHierarchy)
		{
			if (collisionType == CollisionDetectionType.POSITION) 
			{
				chceckPositionCollision(_pool.playerShots1, _pool.playerShots1s);
				chceckPositionCollision(_pool.playerShots2, _pool.playerShots2s);
				chceckPositionCollision(_pool.playerShots3, _pool.playerShots3s);
			} 
			else
			{
				// COLLIDER mode; PLAYER objects only receive enemy shots, in the branch below.
				if (collisionType != CollisionDetectionType.PLAYER) 
				{
					checkColliderCollision(_pool.playerShots1, _pool.playerShots1s);		
					checkColliderCollision(_pool.playerShots2, _pool.playerShots2s);		
					checkColliderCollision(_pool.playerShots3, _pool.playerShots3s);
				}
			}
			
			// Must follow the shot checks, because checkCollisionWithPlayer uses the screenPos
			// they just set.
			if (collisionType != CollisionDetectionType.PLAYER) 
			{
				checkCollisionWithPlayer();
			} 
			else 
			{
				chceckPositionCollision(_pool._2DEnemyShots_1, _pool._2DEnemyShots_1_s);
				chceckPositionCollision(_pool._2DEnemyShots_2, _pool._2DEnemyShots_2_s);
				chceckPositionCollision(_pool._2DEnemyShots_3, _pool._2DEnemyShots_3_s);
				chceckPositionCollision(_pool._2DEnemyShots_4, _pool._2DEnemyShots_4_s);
			}
		}

		// The eight points trace the edges and both diagonals. Corners 0–3 go around the box, 3 to
		// 4 closes the bottom edge, and 4 to 5 and 6 to 7 are the diagonals.
		if ((debugLine) && DEBUG) 
		{
			debugLine.SetPosition(0, new Vector3(colliderCenter.x - (colliderBounds.x / 2f), colliderCenter.y - (colliderBounds.y / 2f), 0f));
			debugLine.SetPosition(1, new Vector3(colliderCenter.x - (colliderBounds.x / 2f), colliderCenter.y + (colliderBounds.y / 2f), 0f));
			debugLine.SetPosition(2, new Vector3(colliderCenter.x + (colliderBounds.x / 2f), colliderCenter.y + (colliderBounds.y / 2f), 0f));
			debugLine.SetPosition(3, new Vector3(colliderCenter.x + (colliderBounds.x / 2f), colliderCenter.y - (colliderBounds.y / 2f), 0f));
			
			debugLine.SetPosition(4, new Vector3(colliderCenter.x - (colliderBounds.x / 2f), colliderCenter.y - (colliderBounds.y / 2f), 0f));
			debugLine.SetPosition(5, new Vector3(colliderCenter.x + (colliderBounds.x / 2f), colliderCenter.y + (colliderBounds.y / 2f), 0f));
			
			debugLine.SetPosition(6, new Vector3(colliderCenter.x - (colliderBounds.x / 2f), colliderCenter.y + (colliderBounds.y / 2f), 0f));
			debugLine.SetPosition(7, new Vector3(colliderCenter.x + (colliderBounds.x / 2f), colliderCenter.y - (colliderBounds.y / 2f), 0f));
		}
	}

	/// <summary>
	/// Shot pools are parallel arrays: _shots[i] is the GameObject and _shots_s[i] its state, and
	/// the length comes from _shots. A shot hits when it lies within colBX and colBY of the
	/// script's screen position plus colliderOffset. Each hit applies the shot's damage, returns
	/// the shot to the pool and spawns a shot explosion where it was. Several shots can hit in one
	/// frame.
	/// </summary>
	void chceckPositionCollision(GameObject[] _shots, _2Dshot[] _shots_s) 
	{
        if (script != null) 
		{
			// Kept in the field so the ram check later in the same Update reuses it.
			screenPos = script.getScreenPos();

			// Specific Collisions
			int len = _shots.Length;
			int i = 0;
			while (i < len)
			{
				if (_shots_s[i].active) 
				{
					if (Mathf.Abs(screenPos.x + colliderOffset.x - _shots_s[i]._transform.position.x) <= colBX) 
					{
						if (Mathf.Abs(screenPos.y + colliderOffset.y - _shots_s[i]._transform.position.y) <= colBY) 
						{
							script.hit(_shots_s[i].damage);
							_shots[i].SetActive(false);
							_shots_s[i].active = false;
							_cmn.addExplosion(new Vector3(_shots_s[i]._transform.position.x, _shots_s[i]._transform.position.y, 1f), 1f, ExplosionType.SHOT);
						}
					}
				}
				
				i++;
			}
        }
    }

	/// <summary>
	/// Same test against the mesh rectangle. Here colliderBounds holds the full width and height,
	/// hence the halving, and every hit deals a fixed 50. The shot is removed even when no script
	/// was found.
	/// </summary>
	void checkColliderCollision(GameObject[] _shots, _2Dshot[] _shots_s) 
	{
		screenPos = colliderCenter;
		
		// Specific Collisions
		int len = _shots.Length;
		for (int i = 0; i < len; i++) 
		{
			if (_shots_s[i].active) 
			{
				if (Mathf.Abs(screenPos.x - _shots_s[i]._transform.position.x) <= colliderBounds.x / 2f) 
				{
					if (Mathf.Abs(screenPos.y - _shots_s[i]._transform.position.y) <= colliderBounds.y / 2f) 
					{
						Debug.Log("hit " + transform.name);

						if (script != null) script.hit(50f);
						_shots[i].SetActive(false);
						_shots_s[i].active = false;
						_cmn.addExplosion(new Vector3(_shots_s[i]._transform.position.x, _shots_s[i]._transform.position.y, 1f), 1f, ExplosionType.SHOT);
					}
				}
			}
		}
	}

	/// <summary>
	/// Projects mesh vertices through localToWorldMatrix and the main camera into screen space,
	/// then takes their min and max. Example: x values 100, 180, 100, 180 and y values 50, 50, 90,
	/// 90 give quad (100, 180, 50, 90), bounds (80, 40) and center (140, 70).
	/// </summary>
	void getColliderVertices() 
	{
		thisMatrix = _transform.localToWorldMatrix;
		vertices = colliderMesh.mesh.vertices;
		
		int i =0;
		foreach (Vector3 vertex in vertices) 
		{
			// Only the first four vertices are used; later ones are skipped.
			if (i < 4) 
			{
				Vector3 world_v = thisMatrix.MultiplyPoint3x4(vertex);
				verticesScreenPos[i] = (Vector2)Camera.main.WorldToScreenPoint(world_v);
				i++;
			}
		}

		colliderQuad = new Vector4(verticesScreenPos[0].x, verticesScreenPos[0].x, verticesScreenPos[0].y, verticesScreenPos[0].y);
		
		for (int i2 = 1; i2 < 4; i2++) 
		{
			if (verticesScreenPos[i2].x < colliderQuad.x) colliderQuad.x = verticesScreenPos[i2].x;
			if (verticesScreenPos[i2].x > colliderQuad.y) colliderQuad.y = verticesScreenPos[i2].x;
			if (verticesScreenPos[i2].y < colliderQuad.z) colliderQuad.z = verticesScreenPos[i2].y;
			if (verticesScreenPos[i2].y > colliderQuad.w) colliderQuad.w = verticesScreenPos[i2].y;
		}
		
		colliderBounds = new Vector2(Mathf.Abs(colliderQuad.x - colliderQuad.y), Mathf.Abs(colliderQuad.z - colliderQuad.w));
		colliderCenter = new Vector2(colliderQuad.x + (colliderBounds.x / 2f), colliderQuad.z + (colliderBounds.y / 2f));
	}

	/// <summary>
	/// While playerHitCounter is above zero this only counts it down in game time, so at most one
	/// ram hit lands per 0.5 s.
	/// </summary>
	void checkCollisionWithPlayer() 
	{
		if ((playerHitCounter <= 0) && BodyCollision)
		{
			// Boxes overlap when the distance is within half the sum of both widths. Example:
			// after scaling, playerCollider.x 100 and colBX 20 allow a gap of 60.
			if (collisionType == CollisionDetectionType.POSITION) 
			{
				// Detect collosion
				if ((Mathf.Abs(screenPos.x - _cmn.camScript.playerPos.x) <= Mathf.Abs(playerCollider.x + colBX) / 2f)) 
				{
					if (Mathf.Abs(screenPos.y - _cmn.camScript.playerPos.y) <= Mathf.Abs(playerCollider.y + colBY) / 2f) 
					{
						// Each side takes the other's collision damage, scaled by getScaledValue
						// with PlayerData's damage settings; the enemy's share is cast to int.
						if (script != null)
						{
							// Hit enemy
							script.hit((int)_cmn.getScaledValue(_cmn.playerScript.getCollisionDamage(), PlayerData.damageScaleStart, PlayerData.damageScalePercentage));
							
							// Player
							_cmn.playerScript.hit(_cmn.getScaledValue(script.getCollisionDamage(), PlayerData.damageScaleStart, PlayerData.damageScalePercentage));

							playerHitCounter = playerHitDelay;
						}
					}
				}
			} 
			else
			{
				// Detect collosion
				if ((Mathf.Abs(screenPos.x - _cmn.camScript.playerPos.x) <= colliderBounds.x / 2f)) 
				{
					// COLLIDER mode: the player's position must fall inside the mesh rectangle,
					// and the player takes a fixed 100 before scaling.
					if (Mathf.Abs(screenPos.y - _cmn.camScript.playerPos.y) <= colliderBounds.y / 2f) 
					{
						_cmn.playerScript.hit(_cmn.getScaledValue(100f, PlayerData.damageScaleStart, PlayerData.damageScalePercentage));
						playerHitCounter = playerHitDelay;
					}
				}
            }
		}
		else
		{
			playerHitCounter -= _cmn.gameTimeScale * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Refreshes the rectangle every 0.1 s by starting a new run of itself after each wait.
	/// </summary>
	IEnumerator Update2DCollider() 
	{
		getColliderVertices();
		
		yield return new WaitForSeconds(0.1f);

		StartCoroutine("Update2DCollider");
    }
}
