/*
 * Runs an enemy that shoots on a frame counter while its model is on screen, tints its renderers
 * on each hit and moves along its local -z axis. When its health runs out it dies in one of three
 * random ways: falling parts, a falling corpse with smoke, or plain removal. On death, Destroy
 * also removes this script. The parts and corpse outcomes leave the object behind on the "Corpse"
 * layer with a cityScript added.
 */
using UnityEngine;

public class Enemy2Script : MonoBehaviour
{
	private int health;
    public GameObject explode;
    public GameObject explode_part;
    public GameObject shotObj;
	public GameObject smoke;
	public float waveSpeed;
    private int hitCounter = 0;
	
	private int EXP_PARTS = 10;
    private int EXP_CORPSE = 20;
    private int EXP_PLAIN = 50;
	
    private Transform objCannon;
	private int counter;
	private float offsetPosition;
	public Transform model;
	private MeshRenderer myRenderer;
	private GameObject _smoke;
	
	private void Start () 
	{
		health = 300;			
		// A random start value staggers enemies so they do not all fire on the same frame.
		counter = Random.Range(0,70);
		objCannon = transform.Find("enemy_model/cannon_emiter");
		
		model = transform.Find("enemy_model/Object03");
		
		if(model)
			myRenderer = model.GetComponent<MeshRenderer>();
		
	}
	
	public void hit()
	{
        // The reddish tint lasts seven Update calls, after which Update sets the renderers back to
        // white.
        hitCounter = 7;

       
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Renderer>())
            {
                child.GetComponent<Renderer>().material.color = new Color(1.0f, 0.5f, 0.5f, 1.0f);
            }
        }
		health-= 50;
		
		// Health starts at 300 and drops 50 per hit, so the sixth hit reaches 0. The second test
		// only passes on the hit that crosses zero, so Destroy runs once even if hits keep
		// arriving.
		if(health <= 0 && health + 50 > 0)
		{
			
			if (!CommonScript.Instance.LOW_QUALITY)
            {
                Instantiate(explode, gameObject.transform.FindChild("enemy_model").transform.position, Quaternion.identity);
            }	
            Destroy();
			
			
		}	
       
    }

    private void shot()
    {
		// The counter runs from 0 up to 70 before firing and resetting, so one shot leaves every
		// 71 visible frames.
		if(counter == 70)
		{
			if (shotObj)
			{	
				Instantiate(shotObj, objCannon.transform.position, Quaternion.identity);
			}
			
			counter = 0;
		}

		else
		{
			counter++;	
		}
    }

    void Update()
    {
		
		// The renderer is only set when "enemy_model/Object03" exists, so an enemy without it
		// never shoots.
		if(myRenderer && myRenderer.isVisible)
		{
			shot();
		}
		
		
        //resetHitcolor
        if (hitCounter > 0)
        {
            hitCounter--;
            if (hitCounter == 0)
            {
                foreach (Transform child in transform)
                {
                    if (child.GetComponent<Renderer>())
                    {
                        child.GetComponent<Renderer>().material.color = Color.white;                        
                    }
                }
            }
        }

		// A waveSpeed of 0 means it moves at the plain game speed and also accumulates
		// offsetPosition.
		if(waveSpeed == 0)
		{
			offsetPosition+=CommonScript.Instance.speed;
			gameObject.transform.Translate(0, 0, -CommonScript.Instance.speed);
		}
		else
			gameObject.transform.Translate(0, 0, -(CommonScript.Instance.speed * waveSpeed));
    }
	
	
	 private void Destroy()
    {
        // rndExp ranges over 0–49. Values 0–10 choose parts (11 in 50), 11–20 choose a corpse (10
        // in 50), and 21–49 choose plain removal.
        int rndExp = Random.Range(0, 50);

        if (rndExp <= EXP_PARTS)
        {
			foreach (Transform child in transform)
            {
				Destroy(child.gameObject);
            }	
            for (int i = 0; i < 10; i++)
            {
                // Unity defers Destroy to the end of the frame, so model is still readable here
                // after its parent child was queued for removal.
                _smoke = Instantiate(explode_part, model.transform.position, Quaternion.identity) as GameObject;
                _smoke.transform.eulerAngles = new Vector3(0, 0, 0);
            }
				
            gameObject.AddComponent<cityScript>();
			gameObject.layer = LayerMask.NameToLayer("Corpse");
			Destroy(this);
        }


        else if (rndExp <= EXP_CORPSE)
        {
            foreach (Transform child in transform)
            {
                if (!child.name.Equals("enemy_model")) 
				{	
					Destroy(child.gameObject);
                }
				
				else
				{
					
					// Only enemy_model survives. Its motion script and collider are removed, and
					// it becomes a CorpseMotionScript wreck with this enemy's waveSpeed.
					Destroy(child.GetComponent<enemyMotionScript>());
				    Destroy(child.GetComponent<Collider>());
                    child.gameObject.AddComponent<CorpseMotionScript>();
                    child.gameObject.GetComponent<CorpseMotionScript>().waveSpeed = waveSpeed;
                    child.gameObject.layer = LayerMask.NameToLayer("Corpse");
					_smoke = Instantiate(smoke, child.transform.position, Quaternion.identity) as GameObject;
					
					foreach (Transform child2 in child)
					{
							// Trail children are removed, and every other rendered child is turned
							// black.
							if(child2.name.Contains("trail"))
								Destroy(child2.gameObject);
						else if(child2.GetComponent<Renderer>()){
							child2.GetComponent<Renderer>().material.color = new Color(0, 0, 0);
						}
					}
				}
            }		


			// _smoke holds the last smoke spawned in the loop, and parenting it makes it follow
			// this object.
			_smoke.transform.parent = transform;
			
            gameObject.AddComponent<cityScript>();
            gameObject.layer = LayerMask.NameToLayer("Corpse");
			Destroy(this);
        }
		
		else if (rndExp <= EXP_PLAIN)
        {
           foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }

            // Removes the whole enemy; the children were already queued for removal above.
            Destroy(gameObject);
			Destroy(this);
        }



    }
}
