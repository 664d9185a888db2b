/*
 * Runs a wreck that falls, spins and fades. OnEnable collects the object's "Dissolve/Diffuse"
 * materials and starts the Explosions coroutine, which scatters explosions and camera shakes
 * around the object. Each frame, Update lowers the materials' alpha, rotates the object, drops it
 * with growing speed and pushes it along its local -z. Once elapsed time passes lifeTime, Update
 * starts Destroy, which waits briefly, resets the fall speed and timer, then deactivates the
 * object. initValues uses _Transform, so it only works after Awake has run. The mass it sets
 * scales the fade rate, the spin and the number of explosions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CorpseMotionScript : MonoBehaviour
{
	private float fallSpeed = 4.0f;
	private float randomRotation;
	public float waveSpeed;
    public float duration;

    private GameObject model;
    public float lifeTime = 2.0f;
	private Transform _Transform;
	private CommonScript _cmn;
	private List<Material> model_materials;
	private float mass;
	private float dissolveAlpha = 1.0f;
	private float dissolveEdge;
	private Color dissolveColor;
	private float scaledDelta;
	
	private bool isRunning;

	private void Start ()
	{
	}
	
	private void Awake()
	{
		_cmn = CommonScript.Instance;
        duration = 0.0f;
		_Transform = gameObject.transform;
	}
	
    private void OnEnable()
	{
		dissolveAlpha=1.0f;
		dissolveEdge = 0.0f;
		dissolveColor= new Color(0.2f, 0.2f, 0.2f, dissolveAlpha);
		
		model_materials = CommonScript.getObjectMaterials(gameObject, "Dissolve/Diffuse");
        StartCoroutine("Explosions");
    }
	
	private void OnDisable()
	{
        StopCoroutine("Explosions");
    }

	
	private void Update () 
	{
		scaledDelta = Time.deltaTime * CommonScript.Instance.gameTimeScale;
        if (dissolveAlpha > 0.0f)
        {
			dissolveEdge = 0.1f;
			
			// The fade rate shrinks as mass grows. With mass 2.5 the alpha drops 2 per scaled
			// second, so the wreck is fully transparent after 0.5 s.
			dissolveAlpha -= scaledDelta * (5.0f / mass);
            dissolveColor.a = dissolveAlpha;

			for(int i = 0; i<model_materials.Count; i++){
				model_materials[i].SetColor("_Color", dissolveColor);
			}
        }

        duration += scaledDelta;

        // isRunning stops Update from starting a second Destroy coroutine while the first is in
        // its random wait.
        if (duration > lifeTime && !isRunning)
        {
            StartCoroutine(Destroy());
        }


        _Transform.Rotate(0, 0, randomRotation*_cmn.scaledDelta);
        _Transform.position = new Vector3(_Transform.position.x, _Transform.position.y - fallSpeed * _cmn.scaledDelta, _Transform.position.z);
        _Transform.Translate(0, 0, -(CommonScript.Instance.gameSpeed * waveSpeed));

        // Fall speed grows by 1000 units per scaled second, so after 0.5 s it has gone from 4 to
        // about 504.
        fallSpeed += 1000 * _cmn.scaledDelta;
    }

    public void initValues(float _mass)
    {
		
        mass = _mass;
        // Heavier wrecks spin slower. With mass 2 this gives 30–40 degrees per scaled second, and
        // the sign is flipped half the time below.
        randomRotation = Random.Range(60.0f, 80.0f) / _mass;

        if (Random.Range(0, 2) == 0)
        {
            randomRotation *= -1;
        }

        _Transform.Rotate(0, Random.Range(-25.0f, 25.0f) / _mass, 0);
    }

    IEnumerator Destroy()
    {
        isRunning = true;
        Vector3 _pos = _Transform.position;
				
		// The integer Random.Range excludes 100, so the wait is 0.050–0.099 s.
		yield return new WaitForSeconds(Random.Range(50, 100) / 1000.0f);
		
        // Resetting speed and timer here lets a re-enabled object start falling from the initial
        // speed with a fresh lifetime.
        fallSpeed = 4.0f;
		duration = 0.0f;
		
		gameObject.SetActive(false);
		
		isRunning = false;

	}


    IEnumerator Explosions()
    {
        Vector3 _pos = _Transform.position;
	
        // Explosion offsets are spread up to mass*50 on each axis around the current position.
        float randomPos = mass * 50.0f;
        
		yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));
		
		CommonScript.Instance.camScript.shakeCam(0.2f, 5);

        CommonScript.Instance.addExplosion(new Vector3(_pos.x + Random.Range(-randomPos, randomPos), _pos.y + Random.Range(-randomPos, randomPos), _pos.z + Random.Range(-randomPos, randomPos)), Random.Range(0.8f, 1.5f), ExplosionType.FRAGMENT);

		// The cast applies to mass before the integer division, so mass 3.7 gives 3/2 = 1
		// iteration.
		for (int i = 0; i < (int)mass/2; i++)
        {
            _pos = _Transform.position;
			CommonScript.Instance.addExplosion(new Vector3(_pos.x + Random.Range(-randomPos, randomPos), _pos.y + Random.Range(-randomPos, randomPos), _pos.z + Random.Range(-randomPos, randomPos)), 2000, ExplosionType.ENEMY_02);
			yield return new WaitForSeconds(0.1f);
			// On iterations 0, 3, 6 and so on, a one-in-three roll adds a camera shake and an
			// extra fragment explosion.
			if (i % 3 == 0 && Random.Range(0, 3) == 0)
            {
				CommonScript.Instance.camScript.shakeCam(0.2f, 5);
                CommonScript.Instance.addExplosion(new Vector3(_pos.x + Random.Range(-randomPos, randomPos), _pos.y + Random.Range(-randomPos, randomPos), _pos.z + Random.Range(-randomPos, randomPos)), Random.Range(0.8f, 1.5f), ExplosionType.FRAGMENT);
                yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
            }
        }
    }
}
