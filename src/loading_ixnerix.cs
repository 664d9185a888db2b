/*
 * Provides the loading screen. createScreen instantiates the loading prefab at screen centre in
 * ratioW units. Awake resets Time.timeScale, centres the screen, shows the localized loading text
 * and, only inside loading_scene, starts a coroutine that waits one second and loads the next
 * scene asynchronously, turning the circle each frame until loading is done. Each enable shows one
 * random tip; disabling calls X.destroyLoading.
 */
using UnityEngine;
using System;
using System.Collections;

public class loading_ixnerix : MonoBehaviour {
    [HideInInspector] 
    public int progress;
    public GameObject txt_loading;
    public GameObject rotating_circle;
	public GameObject[] objTip;
    
    public static float ANIM_SPEED = 2f;
    
    private float animRotation;
    
    public static
	loading_ixnerix createScreen(){
	    // Dividing by ratioW turns half the screen size in pixels into the units the prefab is
	    // placed in.
	    float screenX = Screen.width*0.5f/X.i.ratioW;
	    float screenY = Screen.height*0.5f/X.i.ratioW;
	    
	    GameObject g =  Instantiate(Resources.Load("prefabs/loading"), new Vector3(screenX, screenY, -150f), Quaternion.identity) as GameObject;
	    loading_ixnerix tScr = g.GetComponent<loading_ixnerix>();
	    	
	    return tScr;
	}
    
	// Use this for initialization
	void Start () {

	}	
	void Awake () {
	    // 이곳에서, 가장 최상단의 오브젝트의 타이밍에 의존적인 값을 사용하면 꼬일 확률이 있으므로,
	    // 가장 먼저 Awake 되는 instance에서 timeScale을 조정해주자.
	    Time.timeScale = 1;
	    
	    
	    float screenX = Screen.width*0.5f/X.i.ratioW;
	    float screenY = Screen.height*0.5f/X.i.ratioW;
	    transform.position = new Vector3(screenX, screenY, -400f);
	    txt_loading.GetComponent<tk2dTextMesh>().text = LocalizationManager.i.GetText(LString.LOADING);
	
	    if (Application.loadedLevelName == "loading_scene"){
			StartCoroutine(loadNextScene ());
		}
	    Debug.Log ("awakej");
	}
    
    void OnEnable(){
		Debug.Log ("awakej enablej");
		// Random.Range with ints never returns objTip.Length, so every index is valid; tips shown
		// before are not hidden here.
		objTip[UnityEngine.Random.Range(0, objTip.Length)].SetActive(true);
    }
    
    void OnDisable(){
	X.destroyLoading();
    }

	public void doAnim(){
	    rotating_circle.transform.localRotation = Quaternion.Euler(0,0,animRotation);
	    // The circle turns ANIM_SPEED, 2 degrees, per call, so one full turn takes 180 frames.
	    animRotation += ANIM_SPEED;
	}
	    
	IEnumerator loadNextScene (){
		yield return new WaitForSeconds(1f);

		AsyncOperation op;

		// A tutorial loads gameScene; any other level loads first_scene.
		if (X.i.IsTutorial()) // 튜토일 경우.
		{
			op = Application.LoadLevelAsync("gameScene");
		}
		else // 일반 레벨.
		{
			op = Application.LoadLevelAsync("first_scene");
		}

		while (!op.isDone){
	    	doAnim();
	    	yield return null;
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
