/*
 * Runs an enemy weapon that, once active and after startDelay of scaled time, fires bursts of
 * burstCount shots spaced burstDelay apart. Depending on shotType, each shot is a pooled homing
 * missile, a mine or a 2D screen-space shot. After a burst, a gun with activateCannon entries
 * hands activation to those guns and goes idle. Otherwise it keeps firing only if it is an
 * initiator. Awake caches the chained guns' EnemyGun components and activates initiators, while
 * OnEnable resets the timers. emmit fires a single shot at once, outside this timing.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour 
{
	public float scale;
	public ShotType shotType = ShotType.ENEMY_02;
	
	public float startDelay = 2.0f;
	
	public int burstCount = 1;
	public float burstDelay = 0.2f;
	
	public bool aimed;
	
	public bool initiator;
	public GameObject[] activateCannon;
	
	
	
	private float activeTime = 0.0f;
	private int burstCounter = 0;
	private float burstTime;
	
	private bool active;
	
	private EnemyGun[] gunScript;
	private Transform _transform;
	public float effectScale = 0.4f;
	private float effectDuration = 0.2f;
	
	private TargetManager _manager;
	private CommonScript _cmn;
	
	public Transform parent;


	public string sound = System.String.Empty;
	public AudioClip soundClip;
	private float maxSoundDistance = 30000.0f;
	
	public bool playOnBurstStart;

	
	private ParticleSystem particles;
	private bool emitParticles;
	
	private float scaledDelta;
	
	private Vector2 screenPos;
	
	// Use this for initialization
	void Start () 
	{

	}
	
	void Awake ()
	{
		_cmn = CommonScript.Instance;
		_transform = gameObject.transform;
		

		if(activateCannon.Length>0){
			// gunScript is only allocated when there are chained cannons, and Update only reads it
			// under the same condition. Null entries stay null and are skipped.
			gunScript = new EnemyGun[activateCannon.Length];
			
			for(int i = 0; i<activateCannon.Length; i++){
				if(activateCannon[i]!=null){
					gunScript[i] = activateCannon[i].GetComponent<EnemyGun>();
				}
			}
		}
		
		if(initiator){
			activate();
		}
		
		_manager = TargetManager.Instance;
		
		if(_transform.FindChild("particles")){
			particles = _transform.FindChild("particles").gameObject.GetComponent<ParticleSystem>();
			emitParticles = true;
		}
		activeTime = 0;
		burstCounter = 0;
		// Starting burstTime at burstDelay makes the first shot fire on the first frame after
		// startDelay.
		burstTime= burstDelay;
	}
	
	void OnEnable()
	{
		activeTime = 0;
		burstCounter = 0;
		burstTime = burstDelay;
	}
	
	void Update () 
	{
		scaledDelta = _cmn.scaledDelta;
		// This screen position is what the 2D shots spawn from, both here and in emmit.
		screenPos = (Vector2)Camera.main.WorldToScreenPoint(_transform.position);
		
		if(active && !_cmn.endOfRound){
			activeTime+=scaledDelta;
			// With startDelay 2, burstDelay 0.2 and burstCount 3, shots leave at about 2.0, 2.2
			// and 2.4 s. Then activeTime resets, so an initiator waits another 2 s before the next
			// burst.
			if(activeTime > startDelay){
				burstTime+=scaledDelta;
			

				if(burstTime>=burstDelay){
					if(burstCounter == 0 && playOnBurstStart && sound != null)
						_cmn.playSoundByDistance(soundClip, Vector3.Distance(_cmn.player.transform.position, _transform.position), maxSoundDistance);
           
					burstCounter++;
					
					if(shotType == ShotType.ENEMY_HOMING_MISSILE){
						if(parent.parent.GetComponent<Animation>())
							parent.parent.GetComponent<Animation>().Play("interceptor_canon_fire");
						
						// The missile only launches when the parent's screen point is inside the
						// shooting area, but the burst counter advances either way.
						if(_cmn.isPoinInShootingArea((Vector2)Camera.main.WorldToScreenPoint(parent.position))){
							_cmn.playSoundByDistance(soundClip, Vector3.Distance(_cmn.player.transform.position, _transform.position), maxSoundDistance);
							Pool.Instance.addEnemyMissileFromPool(_transform.position, _transform, ShotType.ENEMY_HOMING_MISSILE);
						}
					}
					else if(shotType == ShotType.ENEMY_MINE){

						Pool.Instance.addEnemyMineFromPool(_transform.position);
						_cmn.playSound(soundClip, 1.0f);
					}
					else{
						

						
						if(aimed)
							_transform.LookAt(_cmn.player.transform);
						
						// The sound and particle only play when the pool actually returned a shot.
						if(Pool.Instance.add2DshotFromPool(screenPos, -_transform.eulerAngles.y, shotType) != null){
							if(sound != null && !playOnBurstStart)
								_cmn.playSoundByDistance(soundClip, Vector3.Distance(_cmn.player.transform.position, _transform.position), maxSoundDistance);
						
							if(emitParticles){
								particles.Emit(1);
							}
						}
					}
					// Subtracting instead of zeroing carries over leftover time, so shot spacing
					// does not drift with frame length.
					burstTime-=burstDelay;
					if(burstCounter >= burstCount){
						burstCounter = 0;
						activeTime = 0;
						// Activating chained guns lets the guns fire one after another as a
						// sequence.
						if(activateCannon.Length>0){
							active = false;
							for(int i = 0; i<activateCannon.Length; i++){
							
								if(gunScript[i]!=null){
									gunScript[i].activate();
								}
							}
						}
						else if(!initiator)
							active = false;
					}
				}
				
			}
		}
	}
	
	public void emmit()
	{
		// Nothing fires while the game menu is open.
		if(_cmn.camScript.gameMenuOpened){
			return;
		}
		
		// For homing missiles, this path only plays the sound, and only when the parent is on
		// screen.
		if(shotType == ShotType.ENEMY_HOMING_MISSILE){
			if(_cmn.isPoinInScreen(parent.position))
            	_cmn.playSoundByDistance(soundClip, Vector3.Distance(_cmn.player.transform.position, _transform.position));
		}
		else if(shotType == ShotType.ENEMY_MINE){
						Pool.Instance.addEnemyMineFromPool(_transform.position);
						_cmn.playSound(soundClip, 1.0f);
		}
		else{
			if(aimed)
				_transform.LookAt(_cmn.player.transform);
			
			_cmn.playSoundByDistance(soundClip, Vector3.Distance(_cmn.player.transform.position, _transform.position), maxSoundDistance);
			if(Pool.Instance.add2DshotFromPool(screenPos, -_transform.eulerAngles.y, shotType) != null)
				if(emitParticles){
						particles.Emit(1);	
				}

		}
	}
	
	public void activate()
	{
		// Activation leaves the timers as they are; they are reset at the end of a burst or in
		// OnEnable.
		active = true;
	}
}
