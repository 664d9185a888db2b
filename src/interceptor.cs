/*
 * Drives an interceptor enemy. Its two cannons start with collision checks off and switch on, with
 * a door animation and sound, once the enemy has stayed on screen for more than 0.7 scaled
 * seconds; leaving the screen resets that timer. When both cannon objects are inactive, the enemy
 * moves to its next gesture once. Destroy is a coroutine that pays out a bonus and credits, blows
 * up any cannon still standing with a 0.3 second pause for each, then spawns the explosion and
 * corpse and removes the enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class interceptor : MonoBehaviour,EnemySpecial {
private float onScreen;

private CommonScript _cmn;
private Transform  _transform;
private EnemyScript _enemy;
private float scaledDelta;
private bool active;
private Animation _animation;

public GameObject[] _guns;
public AudioClip openingDoorAudio;
public AudioClip explosionAudio;

private bool gunsDestroyed = false;
public check2Dcollision gunLeft;
public check2Dcollision gunRight;

public DestructablePart gunLeftDestructable;
public DestructablePart gunRightDestructable;

private bool destroyed;

void Awake () {
	_cmn = CommonScript.Instance;
	_transform = transform;
	_enemy = gameObject.GetComponent<EnemyScript>();
	_animation = gameObject.GetComponent<Animation>();

	gunLeft =  _transform.FindChild("body/cannon_L").GetComponent<check2Dcollision>();
	gunRight =  _transform.FindChild("body/cannon_R").GetComponent<check2Dcollision>();

	gunLeftDestructable = _transform.FindChild("body/cannon_L").GetComponent<DestructablePart>();
	gunRightDestructable = _transform.FindChild("body/cannon_R").GetComponent<DestructablePart>();

	gunLeft.enabled = false;
	gunRight.enabled = false;

	gunsDestroyed = false;
}
		
// Use this for initialization
void Start () {
	
}

// Update is called once per frame
void Update () {
	// A cannon whose object is inactive in the hierarchy counts as gone, and gunsDestroyed latches
	// so nextGesture runs only once.
	if(!gunsDestroyed && !gunLeft.gameObject.activeInHierarchy && !gunRight.gameObject.activeInHierarchy ){
		gunsDestroyed = true;
		_enemy.nextGesture();

	}
	scaledDelta = _cmn.scaledDelta;
	
	
	if(_cmn.isPoinInScreen(_enemy.getScreenPos())){
		onScreen += scaledDelta;
		
		// onScreen adds up scaled time only while the enemy stays on screen, so at 0.02 per frame
		// the guns open after about 36 frames in a row.
		if (!active && onScreen > 0.7f){
			gunLeft.enabled = true;
			gunRight.enabled = true;
			active = true;
			_animation.Play();
			_cmn.playSoundByDistance(openingDoorAudio, Vector3.Distance(_cmn.player.transform.position, _transform.position));
		}
	}else {
		onScreen = 0;
	}
}

public void activateInterceptorGuns (){
	for (int i = 0; i < _guns.Length; i++) {
		if(_guns[i])_guns[i].SetActive(true);
	}
}

public void specialAction(GestureOption type){
	if(type == GestureOption.OPEN_DOOR){
	
	}else if (type == GestureOption.SECONDARY_GUN){
	}
}

public IEnumerator Destroy(GameObject obj){
	BonusType bonus = _cmn.formationManager.removeFromFormation(_enemy.formationID);
	_cmn.addBonus (_enemy.screenPos, bonus);
	_cmn.playSoundByDistance(explosionAudio, Vector3.Distance(_cmn.player.transform.position, _transform.position));
	destroyed = true;
	// The interval's x and y are cast to int and passed as the two bounds for the random coin
	// count.
	Vector2 interval = _cmn.getCoinInterval(PlayerData.interceptorCredits);
	Pool.Instance.addCredits(_enemy.screenPos,40,_cmn.getRandomCoinCount((int)interval.x,(int)interval.y),CreditType.CREDIT);
	
	if (gunLeftDestructable.gameObject.activeInHierarchy) {
			// Destroy left cannon
			gunLeftDestructable.hit (gunLeftDestructable.health);
			yield return new WaitForSeconds (0.3f);
	}
	
	if (gunRightDestructable.gameObject.activeInHierarchy) {
			// Destroy right cannon
			gunRightDestructable.hit (gunRightDestructable.health);
			yield return new WaitForSeconds (0.3f);
	}
	
	_cmn.addExplosion(_transform.position,5000,ExplosionType.ENEMY_02);
	// The corpse is taken from the pool with this transform and the wave speed before the enemy is
	// removed from the scene.
	Pool.Instance.addCorpseFromPool(EnemyType.INTERCEPTOR,transform,_enemy.waveSpeed);
	
	_enemy.removeFromScene();

	yield return new WaitForSeconds(0.1f);

}
}
