/*
 * Central per-scene game controller that other scripts reach through the static Instance property.
 * Awake wires up scene references, picks the level light colour and music, and pre-builds pools of
 * explosion objects. Each Update turns Time.deltaTime into scaledDelta and playerScaledDelta using
 * two separate time scales. It then eases those scales, Time.timeScale, music volume and pitch,
 * the scene light and coin-sound pitch back toward their targets. Gameplay code changes only the
 * targets (setGameTimeScale, setSpeed, addExpLight and similar), and Update does the smoothing.
 * Dialog callbacks freeze both game scales, and EndRound runs a timed coroutine that ends in a
 * result window and a saved level increment.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

//this is the main class to hold common variables and methods that are used thru the game.
//this is a singleton class, meaning you can get a reference of it(instance) by making CommonScript.Instance in any of the other scripts.
//e.g.  CommonScript.Instance.isPoinInScreen( new Vector2(10, 10) );
public class CommonScript : MonoBehaviour, DialogManagerDelegate, ResultScreenDelegate
{
    private static float sleepLen = 0.0f;

    #region ResultScreenDelegate implementation
    /// <summary>
    /// Each result-screen choice goes through loadScene, which resets Time.timeScale to 1 before
    /// the asynchronous load starts.
    /// </summary>
    void ResultScreenDelegate.resultScreenContinueClicked ()
    {
        loadScene("first_scene");
    }
    void ResultScreenDelegate.resultScreenMenuClicked()
    {
        // The flag is written before loadScene is called, so it is already set on X.i when the
        // load begins.
        X.i.enterShopAtStart = true;
        loadScene("first_scene");
    }
    void ResultScreenDelegate.resultScreenRetryClicked()
    {
        loadScene("gameScene");
    }
    #endregion
    #region DialogManagerDelegate implementation

    /// <summary>
    /// Both gameplay scales drop to 0 so anything driven by scaledDelta or playerScaledDelta stops.
    /// Time.timeScale is forced to 1 so WaitForSeconds in coroutines such as IEndRound keeps
    /// counting while the dialog is open. updateTimeScales keeps both scales at 0 for as long as
    /// dialog is true.
    /// </summary>
    void DialogManagerDelegate.dialogShown()
    {
        this.dialog = true;
        this.gameTimeScale = 0;
        this.playerTimeScale = 0;
        Time.timeScale = 1;
    }

    /// <summary>
    /// The scales are set straight to 1 rather than through the targets, so play resumes at once
    /// instead of easing in.
    /// </summary>
    void DialogManagerDelegate.dialogClosed()
    {
        this.dialog = false;
        this.gameTimeScale = 1;
        this.playerTimeScale = 1;
        this.musicDuringDialog = false;
        // A dialog can be flagged to end the round when it closes; EndRound still does nothing
        // once gameOver is set.
        if (this.winOnDialogClose)
        {
            this.EndRound();
        }
        // Dying during the tutorial resets the stored tutorialLevel to 1, leaves tutorial mode and
        // returns to first_scene.
        if (X.i.IsTutorial() && playerScript.health <= 0)
        {
            PlayerPrefs.SetInt("tutorialLevel",1);
            X.i.tutorialMode = false;
            X.i.RecalculateSpeed();
            CommonScript.Instance.loadScene("first_scene");
            // This runs in the same frame that the asynchronous load starts, so the flag is set
            // before the new scene is active.
            X.i.showStartDialog = true;
        }
    }

    #endregion
    /// <summary>
    /// Static array of 2,000,000 Transform slots, allocated once when the class is first used.
    /// </summary>
    public static Transform[] _trans = new Transform[2000000];
    /// <summary>
    /// Reference resolution used by Awake for ratioW and ratioH; a 1080x1920 screen gives 1.5 for
    /// both.
    /// </summary>
    public float referW = 720;
    public float referH = 1280;
    /// <summary>
    /// Update eases speed toward targetSpeed * 0.02, so the default 1300 settles at 26; setSpeed(0)
    /// in IEndRound brings it to 0.
    /// </summary>
    private float targetSpeed = 1300;
    /// <summary>
    /// Per-frame multipliers for player and world movement; the target fields are the values they
    /// ease toward in updateTimeScales.
    /// </summary>
    public float playerTimeScale = 1;
    public float gameTimeScale = 1;
    public float targetPlayerTimeScale = 1;
    public float targetGameTimeScale = 1;
    /// <summary>
    /// Target for Unity's global Time.timeScale, set through setTimeScale and eased in
    /// updateTimeScales.
    /// </summary>
    public float targetTimeScale = 1;
    public Color blinkColor = new Color( 1, 1, 1, 1 );
    /// <summary>
    /// Lerp rate for music volume when not paused; IEndRound lowers it to 1.5 for a slower final
    /// fade.
    /// </summary>
    private float musicFadeOut = 3.0f;
    [HideInInspector]
    public  float blinkDuration = 0.07f;
    /// <summary>
    /// Default range for the two-argument playSoundByDistance; at half this distance (12500) the
    /// volume is 0.5.
    /// </summary>
    float gunSoundDistance = 25000;
    /// <summary>
    /// Loaded from Resources on the first changeToCorpseMaterial call and then shared by every
    /// later call.
    /// </summary>
    private static Texture dissolveTexture = null;
    private static Texture noiseTexture = null;
    private static CommonScript instance;



    public GameObject result;

    public Color[] LightColors;

    public GameObject disableOnStart;

    /// <summary>
    /// Round counters; at round end enemiesKilled and coinsCollected are added to the running
    /// totals on X.i and shown in the result window.
    /// </summary>
    [HideInInspector]
   
    public int totalEnemies = 0;
    [HideInInspector]

    public int enemiesKilled = 0;
    [HideInInspector]

    public int totalStructures = 0;
    [HideInInspector]
    public int structuresDestroyed = 0;
    [HideInInspector]
    public int coinsCollected = 0;

    [HideInInspector]
    public bool paused;
    [HideInInspector]
    public GameObject currentLevel;
    [HideInInspector]
    public bool endOfRound;
    /// <summary>
    /// Eased toward targetSpeed * 0.02 in Update, but only after time exceeds one second.
    /// </summary>
    public float speed = 0;
    /// <summary>
    /// Recomputed each frame as 1500 * scaledDelta, so it already includes gameTimeScale once.
    /// </summary>
    public float referSpeed;
    public float removePos = 0;
    public GameObject removeTrigger;
    public bool LOW_QUALITY;

    //instance of the player gameobject
    public GameObject player;
    [HideInInspector]
    public PlayerScript playerScript;

    //list of gameobjects to contain the bonuses to be spawned in game
    public GameObject[] bonuses;

    ////some lights references. sceneLight is the main light for the scene
    [HideInInspector]
    public  Light sceneLight;
    public Light explosionsLight;
    public Light lowQualityLight;

    //reference of the camera script ( the one attached to the mainCamera gameObject )
    [HideInInspector]
    public cameraScript camScript;

    public Transform tk2Dcam;

    //list of enemies to be created at random in flying levels
    public GameObject[] randomGeneratedEnemies;

    //enemy shots and player shots prefabs
    public GameObject[] shots;
    public GameObject[] playerShots;

    //prefab for most of the explosions in game
    public GameObject smallExplosion;
    public GameObject enemyExplosion;
    public GameObject enemyExplosion2;
    public GameObject enemyExplosion3;
    public GameObject debrisExplosion;
    public GameObject fragmentExplosion;
    public GameObject explosionLookAt;

    //simple floats to hold the screen width and height
    private float WIDTH;
    private float HEIGHT;

    //variables for a simple fps counter in game
    int fps = 0;
    private float timeCounter;
    private int fpsCounter = 0;

    public float ratioW;
    public float ratioH;

    //variables for dimming the level lighting
    private float defaultIntensity;
    private Color defaultColor;

    //args for controlling the scene music
    private AudioSource[] audioSource;
    public AudioClip winSound;
    public AudioClip dropAudio;
    public AudioClip defaultExplosion;
    public AudioClip flyByAudio;

    /// <summary>
    /// Target volume for the music source, which Update lerps toward every frame while not paused;
    /// IEndRound sets it to 0.
    /// </summary>
    public float musicVolume = 0.0001f;

    //time and stuff like that
    [HideInInspector]
    public float time;
    /// <summary>
    /// Accumulates scaledDelta, so it does not grow while a dialog holds the scales at 0; playMusic
    /// with resume seeks the music to this time.
    /// </summary>
    private float levelDuration = 0;

    //the main ui gameobject
    [HideInInspector]
    public GameObject UIContainer;

    //a reference to the level setup component
    [HideInInspector]
    public LevelSetup levelSetup;

    //a reference to the formation manager component
    [HideInInspector]
    public FormationManager formationManager;

    //flag for setting the game over
    [HideInInspector]
    public bool gameOver;


    //some variables that hold tilting information
    [HideInInspector]
    public float fake3DmoveY;
    [HideInInspector]
    public float fake3DmoveX;

    //a reference to the glass object gameobject
    [HideInInspector]
    public Glass glass;

    public bool plus1Design;
    //a reference to the asteroid generator
    [HideInInspector]
    public AsteroidGenerator asteroidGenerator;
    //a reference to the segment generator, which builds the level segments while the level is running
    [HideInInspector]
    public SegmentGenerator segmentGenerator;

    [HideInInspector]
    public float microSleep = 0.1f;

    /// <summary>
    /// Once true, playSound(clip, vol) and both playSoundByDistance overloads stay quiet.
    /// playSoundUI and playSound(AudioSource) only check the global sound setting. IEndRound sets
    /// it after the win sound.
    /// </summary>
    [HideInInspector]
    public bool silent;

    /// <summary>
    /// Time.deltaTime multiplied by gameTimeScale and by playerTimeScale, refreshed at the top of
    /// every Update.
    /// </summary>
    [HideInInspector]
    public float scaledDelta;
    [HideInInspector]
    public float playerScaledDelta;
    /// <summary>
    /// referSpeed multiplied by the matching time scale; since referSpeed already contains
    /// gameTimeScale, gameSpeed scales by it twice.
    /// </summary>
    [HideInInspector]
    public float gameSpeed = 1;
    [HideInInspector]
    public float playerSpeed = 1;


    /// <summary>
    /// Order matters here: loadSounds fills audioSources before any sound can play, and loadLevel
    /// assigns sceneLight before its intensity is read below.
    /// </summary>
    private void Awake()
    {
        silent = false;
        X.i.normeraAddCredits(0);
        Destroy(disableOnStart);
        loadSounds();
        loadLevel(X.i.Level);

        instance = this;
        WIDTH = Screen.width;
        HEIGHT = Screen.height;
        ratioW = Screen.width / referW;
        ratioH = Screen.height / referH;
        playerScript = player.transform.FindChild("_tank_Fly").GetComponent<PlayerScript>();
        UIContainer = GameObject.Find("UIContainer").gameObject;
        camScript = Camera.main.GetComponent<cameraScript>();
        Application.targetFrameRate = 60;
        defaultIntensity = sceneLight.intensity;
        // The colour cycles through LightColors by level; for example Level 7 with 5 colours uses
        // index 2.
        defaultColor = this.LightColors[X.i.Level % LightColors.Length];
        sceneLight.color = defaultColor;
        preinstantiateExplosions();
        if (camScript.LOW_QUALITY)
        {
            lowQualityLight.gameObject.SetActive(true);
        }
        endOfRound = false;

        // The camera is sent to a point whose second coordinate is a fifth of the screen width,
        // e.g. 144 on a 720-wide screen.
        camScript.setDestination(new Vector2(0, Screen.width / 5f));

        // Spawned at the top centre of the screen, using screen pixel coordinates as its position.
        GameObject creditsTextObject = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/ui/CreditsText"), new Vector3(Screen.width / 2f, Screen.height, 1), Quaternion.identity);

        glass = GameObject.Find("UI/glass").GetComponent<Glass>();
        segmentGenerator = GameObject.Find("SegmentGenerator").GetComponent<SegmentGenerator>();
        formationManager = gameObject.GetComponent<FormationManager>();
        audioSource = gameObject.GetComponents<AudioSource>();
        // Source 0 takes the clip of another AudioSource on this object. With levelOrder of length
        // 10 and Level 12, levelMusic[2] selects which source that is. Sources 1 to 3 are then
        // emptied.
        audioSource[0].clip = audioSource[segmentGenerator.levelMusic[X.i.Level % segmentGenerator.levelOrder.Length]].clip;
        audioSource[1].clip = null;
        audioSource[2].clip = null;
        audioSource[3].clip = null;
        audioSource = gameObject.GetComponents<AudioSource>();

        // The start dialog is only offered below level 20, and the flag is cleared either way so
        // it shows once per request.
        if (X.i.showStartDialog && X.i.Level < 20) X.createNormeraStartDialogIfNeeded(transform, this);
        X.i.showStartDialog = false;
    }

    /// <summary>
    /// Uses the fifth AudioSource (index 4) for one-shots; unlike playSound it ignores silent, so
    /// UI sounds still play after the round ends.
    /// </summary>
    public void playSoundUI(AudioClip _audio, float vol)
    {
        if (X.isSoundOn())
        {
            audioSources[4].PlayOneShot(_audio, vol);
        }
    }

    public void playSound(AudioClip _audio, float vol)
    {
        if (X.isSoundOn() && !silent)
        {

            audioSources[4].PlayOneShot(_audio, vol);
        }
    }

    /// <summary>
    /// Volume falls linearly with distance: 5000 gives 1 - 5000/25000 = 0.8, and 25000 or more
    /// gives 0, but the clip is still started at that volume.
    /// </summary>
    public void playSoundByDistance(AudioClip _audio, float distance)
    {
        if (X.isSoundOn() && !silent)
        {
            float vol = 0;

            if (distance < gunSoundDistance)
            {
                vol = 1 - distance / gunSoundDistance;
            }

            audioSources[4].PlayOneShot(_audio, vol);
        }
    }

    /// <summary>
    /// Same falloff with a caller-chosen range; for example distance 30 with activeDistance 120
    /// gives 0.75.
    /// </summary>
    public void playSoundByDistance(AudioClip _audio, float distance, float activeDistance)
    {
        if (X.isSoundOn() && !silent)
        {
            float vol = 0;

            if (distance < activeDistance)
            {
                vol = 1 - distance / activeDistance;
            }

            audioSources[4].PlayOneShot(_audio, vol);
        }
    }


    /// <summary>
    /// Plays a whole AudioSource rather than a one-shot clip and checks only the global sound
    /// setting, not silent.
    /// </summary>
    public void playSound(AudioSource _audio)
    {
        if (X.isSoundOn())
        {
            _audio.Play();
        }
    }
    /// <summary>
    /// With resume true the music seeks to levelDuration seconds before playing; Start calls this
    /// while levelDuration is still 0.
    /// </summary>
    public void playMusic(AudioSource _audio, bool resume)
    {
        if (X.isMusicOn())
        {
            if (resume)
            {
                _audio.time = levelDuration;
            }
            _audio.Play();
        }
    }

    /// <summary>
    /// Leaves _val unchanged while Level + 1 is below _level, then adds _percentage percent per
    /// level. With _val 100, _level 3 and 10 percent, Level 1 gives 100. Level 2 gives 100 * (1 +
    /// 0.1 * 1) = 110, and Level 4 gives 130.
    /// </summary>
    public float getScaledValue(float _val, int _level, float _percentage)
    {
        if (X.i.Level + 1 < _level)
        {
            return _val;
        }
        else
        {
            return _val * (1 + _percentage / 100f * (X.i.Level + 2 - _level));
        }
    }

    /// <summary>
    /// Both bounds are scaled and truncated to int; the int overload of Random.Range excludes its
    /// maximum, which is why getCoinInterval adds 1 to the upper bound.
    /// </summary>
    public int getRandomCoinCount(int _min, int _max)
    {
        return UnityEngine.Random.Range((int)getScaledValue(_min, PlayerData.coinScaleStart, PlayerData.coinScalePercentage), (int)getScaledValue(_max, PlayerData.coinScaleStart, PlayerData.coinScalePercentage));
    }
    
    /// <summary>
    /// audioSources must be filled before any play call, because every one-shot uses index 4; coin
    /// sources come from the child at sounds/coins.
    /// </summary>
    private void loadSounds()
    {
        audioSources = GetComponents<AudioSource>();
        coinSounds = transform.FindChild("sounds/coins").GetComponents<AudioSource>();
    }

    void Start()
    {
        playMusic(GetComponent<AudioSource>(), true);
    }

    /// <summary>
    /// Awake reads sceneLight right after this call, so the object named light_environment must
    /// exist in the scene.
    /// </summary>
    void loadLevel(int _ID)
    {
        levelSetup = gameObject.GetComponent<LevelSetup>();
        sceneLight = GameObject.Find("light_environment").GetComponent<Light>();
    }

    private float dTime;
    /// <summary>
    /// The scaled deltas use the time scales left over from the previous frame, because
    /// updateTimeScales runs later in this method.
    /// </summary>
    void Update()
    {
        dTime = Time.deltaTime;
        X.i.updateInterstitial(dTime);
        scaledDelta = dTime * gameTimeScale;
        playerScaledDelta = dTime * playerTimeScale;



        // While paused the music fades to 0 at rate 10; otherwise it moves toward musicVolume at
        // the musicFadeOut rate.
        if (paused)
        {
            GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0, 10 * Time.deltaTime);
        }
        else
        {
            GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, musicVolume, musicFadeOut * Time.deltaTime);
        }


        // Music pitch normally follows gameTimeScale, so slow motion lowers it; at round end or
        // when musicDuringDialog is set it stays at 1.
        if (endOfRound || musicDuringDialog)
        {
            GetComponent<AudioSource>().pitch = 1.0f;
        }
        else
        {
            GetComponent<AudioSource>().pitch = gameTimeScale;
        }


        levelDuration += scaledDelta;

        updateTimeScales();

        // Time.deltaTime already includes Time.timeScale but not gameTimeScale, so time keeps
        // running while a dialog freezes gameplay.
        time += Time.deltaTime;

        fpsCounter++;
        timeCounter += Time.deltaTime;


        if (time > 1)
        {
            speed = Mathf.Lerp(speed, targetSpeed * 0.02f, Time.deltaTime);
        }





        referSpeed = 1500 * scaledDelta;

        gameSpeed = referSpeed * gameTimeScale;
        playerSpeed = referSpeed * playerTimeScale;





        updateLight();
        updateSoundsPitch();

    }

    /// <summary>
    /// Each scale moves 6 * deltaTime of the way to its target and snaps once within 0.01. From 1
    /// toward 0.1 at 60 fps, one step gives 1 - 0.9 * 0.1 = 0.91.
    /// </summary>
    void updateTimeScales()
    {
        if (!dialog)
        {

            if (targetGameTimeScale != gameTimeScale)
            {
                gameTimeScale = Mathf.Lerp(gameTimeScale, targetGameTimeScale, 6 * Time.deltaTime);
                if (Mathf.Abs(gameTimeScale - targetGameTimeScale) < 0.01) gameTimeScale = targetGameTimeScale;
            }

            if (targetPlayerTimeScale != playerTimeScale)
            {
                playerTimeScale = Mathf.Lerp(playerTimeScale, targetPlayerTimeScale, 6 * Time.deltaTime);
                if (Mathf.Abs(playerTimeScale - targetPlayerTimeScale) < 0.01) playerTimeScale = targetPlayerTimeScale;
            }

            if (targetTimeScale != Time.timeScale)
            {
                // Time.deltaTime is already multiplied by Time.timeScale, so dividing by
                // Time.timeScale keeps the easing speed the same in real time. At a scale of 0.5
                // the factor is doubled.
                Time.timeScale = Mathf.Lerp(Time.timeScale, targetTimeScale, 6 * Time.deltaTime * (1 / Time.timeScale));
                if (Mathf.Abs(Time.timeScale - targetTimeScale) < 0.01) Time.timeScale = targetTimeScale;
            }

        }
        else
        {
            // During a dialog both scales are pinned to 0 while their targets are left alone.
            gameTimeScale = 0;
            playerTimeScale = 0;
        }

    }




    /// <summary>
    /// A shield bonus becomes credits when the player has no shield capacity. Credits spawn a
    /// random number of coins within the interval from getCoinInterval. HP spawns one HP pickup,
    /// and WIN ends the round; other types do nothing.
    /// </summary>
    public void addBonus(Vector2 pos, BonusType type)
    {
        if (type == BonusType.BONUS_SHIELD && playerScript.max_shield == 0)
        {
            type = BonusType.BONUS_CREDITS;
        }
        if (type == BonusType.BONUS_CREDITS)
        {
            // The interval bounds are scaled by getCoinInterval and then passed to
            // getRandomCoinCount, which applies getScaledValue to each bound again.
            Vector2 range = getCoinInterval((int)PlayerData.bonusCreditsValue);
            Pool.Instance.addCredits(new Vector2(pos.x, pos.y), 40, getRandomCoinCount((int)range.x, (int)range.y), CreditType.CREDIT);

        }
        else if (type == BonusType.BONUS_HP)
        {
            Pool.Instance.addCredit(new Vector2(pos.x, pos.y), CreditType.HP, new Vector2(0, 0));
        }
        else if (type == BonusType.BONUS_SHIELD)
        {
            playerScript.addShield(playerScript.max_shield);
        }
        else if (type == BonusType.WIN)
        {
            EndRound();
        }
    }

    /// <summary>
    /// Runs every frame, so any flash from addExpLight or blinkLight fades back to the level's
    /// default intensity (rate 5) and colour (rate 2).
    /// </summary>
    void updateLight()
    {
        sceneLight.intensity = Mathf.Lerp(sceneLight.intensity, defaultIntensity, 5 * Time.deltaTime);
        sceneLight.color = Color.Lerp(sceneLight.color, defaultColor, 2 * Time.deltaTime);
    }

    //singleton getter for the commonscript
    public static CommonScript Instance
    {
        // If accessed before Awake has assigned instance, it looks up the GameObject named Common
        // and caches its component.
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("Common").GetComponent<CommonScript>();
            }
            return instance;
        }
    }

    public static void sleep(float len, float scale)
    {
    }

    //a really simple method to change the color of an object drawed by MeshRenderer or SpriteRender ( normal or sprite )
    public static void changeObjectColor(GameObject obj, Color newColor)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                child.GetComponent<Renderer>().material = new Material(Shader.Find("Diffuse"));
                child.GetComponent<Renderer>().material.color = newColor;
            }
            if (child.childCount > 0)
            {
                changeObjectColor(child.gameObject, newColor);
            }
        }
    }
    /// <summary>
    /// Materials whose shader name contains Particle are skipped so particle effects keep their
    /// shaders; the others get the named shader and colour.
    /// </summary>
    public static void changeObjectShader(GameObject obj, string shader, Color newColor)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>() && !child.GetComponent<Renderer>().material.shader.name.Contains("Particle"))
            {
                child.GetComponent<Renderer>().material.shader = Shader.Find(shader);
                child.GetComponent<Renderer>().material.color = newColor;
            }
            if (child.childCount > 0)
            {
                changeObjectShader(child.gameObject, shader, newColor);
            }
        }
    }
    public void hitPlayer(float dmg)
    {
        playerScript.hit(dmg);
    }

    /// <summary>
    /// Depth-first search returning the _Color of the first descendant renderer whose shader is one
    /// of three names. Transparent black (0,0,0,0) means nothing matched, so a real colour of
    /// exactly that value looks the same as not found.
    /// </summary>
    public Color getModelColor(GameObject obj)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                if (child.GetComponent<Renderer>().material.shader.name == "Surface/colored_specular_air_units" || child.GetComponent<Renderer>().material.shader.name == "Surface/Colored Specular" || child.GetComponent<Renderer>().material.shader.name == "Diffuse")
                {
                    return child.GetComponent<Renderer>().material.GetColor("_Color");
                }
            }
            if (child.childCount > 0)
            {
                Color childColor = getModelColor(child.gameObject);
                if (childColor != new Color(0, 0, 0, 0))
                {
                    return childColor;
                }
            }
        }
        return new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// Every material on every descendant renderer is switched to Dissolve/Diffuse, given the
    /// shared dissolve and noise textures, the requested colour and an orange edge colour (1, 0.2,
    /// 0).
    /// </summary>
    public static void changeToCorpseMaterial(GameObject obj, Color newColor)
    {
        if (!dissolveTexture)
        {
            dissolveTexture = Resources.Load("textures/dissolve") as Texture;
        }
        if (!noiseTexture)
        {
            noiseTexture = Resources.Load("textures/noise") as Texture;
        }
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                for (int i = 0; i < child.GetComponent<Renderer>().materials.Length; i++)
                {
                    child.GetComponent<Renderer>().materials[i].SetColor("_Color", newColor);
                    child.GetComponent<Renderer>().materials[i].shader = Shader.Find("Dissolve/Diffuse");
                    child.GetComponent<Renderer>().materials[i].SetTexture("_DissolveTex", dissolveTexture);
                    child.GetComponent<Renderer>().materials[i].SetTexture("_NoiseTex", noiseTexture);
                    child.GetComponent<Renderer>().materials[i].SetColor("_EdgeColor", new Color(1, 0.2f, 0, 1));
                }
            }
            if (child.childCount > 0)
            {
                changeToCorpseMaterial(child.gameObject, newColor);
            }
        }
    }

    /// <summary>
    /// Unlike the other helpers this includes the root object's own renderer; its matches come
    /// first, followed by descendants in depth-first order via getMaterialsArray.
    /// </summary>
    public static System.Collections.Generic.List<Material> getObjectMaterials(GameObject obj, string shader)
    {
        System.Collections.Generic.List<Material> returnable = new System.Collections.Generic.List<Material>();
        returnable.Clear();

        if (obj.GetComponent<Renderer>())
        {
            for (int i2 = 0; i2 < obj.GetComponent<Renderer>().materials.Length; i2++)
            {
                if (obj.GetComponent<Renderer>().materials[i2].shader.name == shader)
                {
                    returnable.Add(obj.GetComponent<Renderer>().materials[i2]);
                }
            }
        }
        getMaterialsArray(obj, returnable, shader);

        return returnable;
    }
    /// <summary>
    /// Appends into the caller's list rather than returning a new one, so every level of the
    /// recursion fills the same list.
    /// </summary>
    static void getMaterialsArray(GameObject obj, System.Collections.Generic.List<Material> materials, string shader)
    {

        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                for (int i = 0; i < child.GetComponent<Renderer>().materials.Length; i++)
                {
                    if (child.GetComponent<Renderer>().materials[i].shader.name == shader)
                    {
                        materials.Add(child.GetComponent<Renderer>().materials[i]);
                    }
                }
            }
            if (child.childCount > 0)
            {
                getMaterialsArray(child.gameObject, materials, shader);
            }
        }
    }

    /// <summary>
    /// Sets _Color on the main material of every descendant renderer, whatever its shader.
    /// </summary>
    public static void changeSpecularShaderColor(GameObject obj, Color newColor)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                child.GetComponent<Renderer>().material.SetColor("_Color", newColor);
            }
            if (child.childCount > 0)
            {
                changeSpecularShaderColor(child.gameObject, newColor);
            }
        }
    }

    /// <summary>
    /// Only materials using one of the three listed shaders are switched to Mobile/Diffuse; others
    /// keep their shader and colour.
    /// </summary>
    public void changeToMobileDiffuse(GameObject obj, Color _color)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                if (child.GetComponent<Renderer>().material.shader.name == "Surface/colored_specular_air_units" || child.GetComponent<Renderer>().material.shader.name == "Surface/Colored Specular" || child.GetComponent<Renderer>().material.shader.name == "Diffuse")
                {
                    child.GetComponent<Renderer>().material.shader = Shader.Find("Mobile/Diffuse");
                    child.GetComponent<Renderer>().material.color = _color;
                }
            }
            if (child.childCount > 0)
            {
                changeToMobileDiffuse(child.gameObject, _color);
            }
        }
    }

    /// <summary>
    /// Scales count, spreads it by creditsRandomInterval percent each way and converts to coins.
    /// With count 100, interval 20 and coinValue 10, the result is (8, 13), and Random.Range then
    /// yields 8 to 12 coins.
    /// </summary>
    public Vector2 getCoinInterval(int count)
    {
        count = (int)getScaledValue(count, PlayerData.coinScaleStart, PlayerData.coinScalePercentage);
        return new Vector2((int)(count * (1 - PlayerData.creditsRandomInterval / 100.0f)/ PlayerData.coinValue), (int)(count * (1 + PlayerData.creditsRandomInterval / 100.0f) / PlayerData.coinValue) + 1);
    }

    /// <summary>
    /// Sets the player's energyDecDelay to 1 and enables the camera's ColorCorrectionEffect;
    /// deactivateSpecial turns the effect and plus1Design off but leaves energyDecDelay as it is.
    /// </summary>
    public void activateSpecial()
    {
        playerScript.energyDecDelay = 1;
        camScript.gameObject.GetComponent<ColorCorrectionEffect>().enabled = true;
        plus1Design = true;
    }

    public void deactivateSpecial()
    {
        camScript.gameObject.GetComponent<ColorCorrectionEffect>().enabled = false;
        plus1Design = false;
    }

    /// <summary>
    /// Unlike changeToMobileDiffuse, materials already on Diffuse are left untouched; only the two
    /// specular shaders are replaced.
    /// </summary>
    public void changeToDiffuse(GameObject obj, Color _color)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Renderer>())
            {
                if (child.GetComponent<Renderer>().material.shader.name == "Surface/colored_specular_air_units" || child.GetComponent<Renderer>().material.shader.name == "Surface/Colored Specular")
                {
                    child.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
                    child.GetComponent<Renderer>().material.color = _color;
                }
            }
            if (child.childCount > 0)
            {
                changeToDiffuse(child.gameObject, _color);
            }
        }
    }

    /// <summary>
    /// Adds 0.3 to the light unless low quality is on; the cap of 2 applies in both cases, and
    /// updateLight then fades it back.
    /// </summary>
    public void addExpLight()
    {
        if (!camScript.LOW_QUALITY)
        {
            sceneLight.intensity += 0.3f;
        }
        if (sceneLight.intensity > 2)
        {
            sceneLight.intensity = 2;
        }
    }

    public void addExpLight(float _intensity)
    {
        if (!camScript.LOW_QUALITY)
        {
            sceneLight.intensity += _intensity;
        }
        if (sceneLight.intensity > 2)
        {
            sceneLight.intensity = 2;
        }
    }

    /// <summary>
    /// Sets intensity and colour directly instead of adding; updateLight eases both back to the
    /// defaults.
    /// </summary>
    public void blinkLight(float _intensity, Color _color)
    {
        if (!camScript.LOW_QUALITY)
        {
            sceneLight.intensity = _intensity;
            sceneLight.color = _color;
        }
    }

    public void setSpeed(float _speed)
    {
        targetSpeed = _speed;
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so every index is reachable; with an empty
    /// array it returns 0 and the indexing throws.
    /// </summary>
    public GameObject getRandomEnemy()
    {
        return randomGeneratedEnemies[UnityEngine.Random.Range(0, randomGeneratedEnemies.Length)];
    }

    //simple explosion pool
    GameObject[] shotExplosionPool;
    GameObject[] enemyExplosionPool;
    GameObject[] enemy2ExplosionPool;
    GameObject[] enemy3ExplosionPool;
    GameObject[] debrisExplosionPool;
    GameObject[] fragmentExplosionPool;

    Explosion[] explosionScript;
    Explosion[] enemyExplosionScript;
    Explosion[] enemy2ExplosionScript;
    Explosion[] enemy3ExplosionScript;
    Explosion[] debrisExplosionScript;
    Explosion[] fragmentExplosionScript;
    /// <summary>
    /// All pooled explosions are created off-screen at (6000, 0, 0). Small and fragment explosions
    /// start inactive, so they are available at once. The three enemy and the debris pools are left
    /// active, so getExplosionFromPool only returns them once they have become inactive.
    /// </summary>
    void preinstantiateExplosions()
    {
        Vector3 placeHolderPos = new Vector3(6000, 0, 0);
        shotExplosionPool = new GameObject[20];
        explosionScript = new Explosion[20];
        for (int i = 0; i < shotExplosionPool.Length; i++)
        {
            shotExplosionPool[i] = (GameObject)Instantiate(smallExplosion, placeHolderPos, Quaternion.identity);
            // The array type is Explosion while GetComponent asks for HTExplosion, so HTExplosion
            // must derive from Explosion.
            explosionScript[i] = shotExplosionPool[i].GetComponent<HTExplosion>();
            Destroy(shotExplosionPool[i].GetComponent<Collider>());
            shotExplosionPool[i].SetActive(false);
        }

        enemyExplosionPool = new GameObject[15];
        enemyExplosionScript = new Explosion[15];

        for (int i = 0; i < enemyExplosionPool.Length; i++)
        {
            enemyExplosionPool[i] = (GameObject)Instantiate(enemyExplosion, placeHolderPos, Quaternion.identity);
            enemyExplosionScript[i] = enemyExplosionPool[i].GetComponent <HTExplosion>();
        }

        enemy2ExplosionPool = new GameObject[15];
        enemy2ExplosionScript = new Explosion[15];

        for (int i = 0; i < enemy2ExplosionPool.Length; i++)
        {
            enemy2ExplosionPool[i] = (GameObject)Instantiate(enemyExplosion2, placeHolderPos, Quaternion.identity);
            enemy2ExplosionScript[i] = enemy2ExplosionPool[i].GetComponent<HTExplosion>();
        }

        enemy3ExplosionPool = new GameObject[15];
        enemy3ExplosionScript = new Explosion[15];

        for (int i = 0; i < enemy3ExplosionPool.Length; i++)
        {
            enemy3ExplosionPool[i] = (GameObject)Instantiate(enemyExplosion3, placeHolderPos, Quaternion.identity);
            enemy3ExplosionScript[i] = enemy3ExplosionPool[i].GetComponent<HTExplosion>();
        }

        debrisExplosionPool = new GameObject[5];
        debrisExplosionScript = new Explosion[5];

        for (int i = 0; i < debrisExplosionPool.Length; i++)
        {
            debrisExplosionPool[i] = (GameObject)Instantiate(debrisExplosion, placeHolderPos, Quaternion.identity);
            debrisExplosionScript[i] = debrisExplosionPool[i].GetComponent<HTExplosion>();
            // Debris explosions are turned 90 degrees about X once here and keep that rotation on
            // reuse, because addExplosion only sets their position.
            debrisExplosionPool[i].transform.rotation = Quaternion.Euler(90,0,0);
        }

        fragmentExplosionPool = new GameObject[15];
        fragmentExplosionScript = new Explosion[15];

        for (int i = 0; i < fragmentExplosionPool.Length; i++)
        {
            fragmentExplosionPool[i] = (GameObject)Instantiate(fragmentExplosion, placeHolderPos, Quaternion.identity);
            fragmentExplosionScript[i] = fragmentExplosionPool[i].GetComponent<_2DExplosion>();
            fragmentExplosionPool[i].SetActive(false);
        }
    }

    /// <summary>
    /// Linear scan returning the first inactive slot, or -1 when every object in the pool is busy.
    /// </summary>
    int getExplosionFromPool(GameObject[] _explosions)
    {
        int retID = -1;

        for (int i = 0; i < _explosions.Length; i++)
        {

            if (!_explosions[i].activeInHierarchy)
            {
                return i;
            }
        }
        return retID;
    }
    //DRAW A NEW EXPLOSION IN A GIVEN POSITION
    public void addExplosion(Vector3 _pos, float _scale, ExplosionType explosionType)
    {
        GameObject[] selectedExplosionPool;
        Explosion[] selectedExplosionScript = null;

        if (explosionType == ExplosionType.SMALL)
        {
            selectedExplosionPool = shotExplosionPool;
            selectedExplosionScript = null;
        }
        else if (explosionType == ExplosionType.ENEMY_01)
        {
            selectedExplosionPool = enemyExplosionPool;
            selectedExplosionScript = enemyExplosionScript;
        }
        else if (explosionType == ExplosionType.ENEMY_02)
        {
            selectedExplosionPool = enemy2ExplosionPool;
            selectedExplosionScript = enemy2ExplosionScript;
        }
        else if (explosionType == ExplosionType.ENEMY_03)
        {
            selectedExplosionPool = enemy3ExplosionPool;
            selectedExplosionScript = enemy3ExplosionScript;
        }
        else if (explosionType == ExplosionType.DEBRIS)
        {
            selectedExplosionPool = debrisExplosionPool;
            selectedExplosionScript = debrisExplosionScript;
        }
        else if (explosionType == ExplosionType.FRAGMENT)
        {
            selectedExplosionPool = fragmentExplosionPool;
            selectedExplosionScript = fragmentExplosionScript;
            addExpLight(1);
        }
        else
        {
            selectedExplosionPool = enemyExplosionPool;
            selectedExplosionScript = enemyExplosionScript;
        }

        int index = getExplosionFromPool(selectedExplosionPool);

        if (index != -1)
        {
            selectedExplosionPool[index].transform.position = _pos;
            if (selectedExplosionScript != null)
            {
                selectedExplosionScript[index].setSize(new Vector3(_scale,_scale,_scale));
            }
            // Activation comes last so the object first appears at its new position and size.
            selectedExplosionPool[index].SetActive(true);
        }
    }

    private AudioSource[] coinSounds;

    private GameObject[] pool;



    public void playExplosionSound()
    {
    }


    /// <summary>
    /// Plays the coin AudioSource at index id; id must lie within coinSounds.
    /// </summary>
    public void playFFSound(int id)
    {
        playSound(coinSounds[id]);
    }

    /// <summary>
    /// Uses the first idle coin source and raises its pitch by 0.05 each time, so quick pickups
    /// climb in pitch. If all sources are playing, no sound is made.
    /// </summary>
    public void playCoinSound()
    {
        for (int i = 0; i < coinSounds.Length; i++)
        {
            if (!coinSounds[i].isPlaying)
            {
                coinSounds[i].pitch += 0.05f;
                playSound(coinSounds[i]);
                break;
            }
        }

    }

    /// <summary>
    /// Idle coin sources drift back down at 0.5 per scaled second; a pitch of 1.2 takes 0.4 seconds
    /// to fall to about 1, and the last step can leave it slightly below 1.
    /// </summary>
    void updateSoundsPitch()
    {
        for (int i = 0; i < coinSounds.Length; i++)
        {
            if (!coinSounds[i].isPlaying && coinSounds[i].pitch > 1)
            {
                coinSounds[i].pitch -= scaledDelta * 0.5f;
            }
        }

    }



    /// <summary>
    /// These setters change only the targets; updateTimeScales eases the live values over the next
    /// frames.
    /// </summary>
    public void setTimeScale(float _scale)
    {
        targetTimeScale = _scale;
    }
    public void setGameTimeScale(float _scale)
    {

        targetGameTimeScale = _scale;

    }
    public void setPlayerTimeScale(float _scale)
    {

        targetPlayerTimeScale = _scale;

    }

    public Transform getNavPoint(int _id)
    {
        return camScript.getNavPoint(_id);
    }

    /// <summary>
    /// Does nothing after game over. IEndRound checks and sets endOfRound before its first yield,
    /// so a second call in the same frame finds it set and exits.
    /// </summary>
    public void EndRound()
    {
        if (!this.gameOver)
        {
            StartCoroutine(IEndRound());
        }
    }

    /// <summary>
    /// The waits use Time.timeScale-based time, not gameTimeScale, so they run normally during slow
    /// motion and dialogs. The sequence is a brief pause, slow motion, then an optional level-end
    /// dialog that is waited out. Next comes a fly-by with music fade and speed 0, and finally
    /// totals, the result window and a saved Level increment.
    /// </summary>
    IEnumerator IEndRound()
    {
        if (!endOfRound)
        {

            setGameTimeScale(1);
            paused = false;
            endOfRound = true;
            yield return new WaitForSeconds(1f);
            setGameTimeScale(0.1f);
            setPlayerTimeScale(0.1f);
            yield return new WaitForSeconds(0.5f);
            camScript.EnableMotionBlur(true);
            playerScript.activateTrail(true);

            // Only levels below 20 look up an end dialog, and an entry of 0 means none;
            // levelEndDialog needs at least 20 entries.
            if (X.i.Level < 20 && segmentGenerator.levelEndDialog[X.i.Level] > 0) showDialog(segmentGenerator.levelEndDialog[X.i.Level]);

            yield return new WaitForSeconds(1f);
            while (this.dialog)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // The 0.1 targets are overwritten by 1.5 in the same frame, so only the 1.5 targets
            // take effect.
            setGameTimeScale(0.1f);
            setPlayerTimeScale(0.1f);
            camScript.fieldOfWiev = 63;
            setGameTimeScale(1.5f);
            setPlayerTimeScale(1.5f);
            // The camera is sent 20000 units ahead of the player along world z for the fly-by.
            camScript.setDestination(new Vector2(player.transform.position.x, player.transform.position.z + 20000));
            playSound(flyByAudio, 1);

            musicVolume = 0;
            musicFadeOut = 1.5f;
            setSpeed(0);

            yield return new WaitForSeconds(1f);


            X.i.totalKills += enemiesKilled;
            X.i.totalCoins += coinsCollected;
            // The win sound plays before silent is set, otherwise it would be muted.
            playSound(winSound, 1);
            silent = true;
            yield return new WaitForSeconds(0.5f);
            X.createNormeraResultWindow(this, true, coinsCollected, X.i.totalCoins, enemiesKilled, X.i.totalKills, structuresDestroyed);
            X.i.showStartDialog = true;
            // The result window is built with this round's counts before Level is incremented and
            // saved.
            X.i.Level++;
            X.saveData();
            yield return new WaitForSeconds(3f);
        }
    }
    //checks if a point is in the visible screen ( the player camera )
    public bool isPoinInScreen(Vector3 _pos3D)
    {
        Vector2 pos2D = Camera.main.WorldToScreenPoint(_pos3D);

        if (pos2D.x > 0 && pos2D.x < Screen.width && pos2D.y > 0 && pos2D.y < Screen.height)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    //checks if a point is in the visible screen ( the player camera )
    public bool isPoinInScreen(Vector2 _pos)
    {

        if (_pos.x > 0 && _pos.x < Screen.width && _pos.y > 0 && _pos.y < Screen.height)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //checks if a point is in the shooting area ( between -0.2f and 1.2f of the screen height )
    public bool isPoinInShootingArea(Vector2 _pos)
    {

        if (_pos.x > -Screen.width && _pos.x < Screen.width * 2 && _pos.y > Screen.height * -0.2f && _pos.y < Screen.height * 1.2f )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Same box as isPoinInShootingArea except the top is the screen edge itself, e.g. y below 1280
    /// rather than 1536.
    /// </summary>
    public bool isPoinInPlayerShootingArea(Vector2 _pos)
    {

        if (_pos.x > -Screen.width && _pos.x < Screen.width * 2 && _pos.y > Screen.height * -0.2f && _pos.y < Screen.height)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Time.timeScale is reset first because slow motion or a dialog may have left it at another
    /// value.
    /// </summary>
    public void loadScene(string scene)
    {
        Time.timeScale = 1;

        StartCoroutine(loadAsyncScene(scene));


    }
    /// <summary>
    /// The loading display is created first and animated once per frame until the asynchronous
    /// scene load reports done.
    /// </summary>
    IEnumerator loadAsyncScene(string scene)
    {
        loading_ixnerix lr = X.showLoading();
        AsyncOperation async = Application.LoadLevelAsync(scene);
        Time.timeScale = 1;
        while (!async.isDone)
        {
            lr.doAnim();
            yield return null;
        }
    }


    int enemy_id = 0;
    //gets an index for new enemy gameObjects in level
    public int getId()
    {
        return enemy_id++;
    }



    /// <summary>
    /// Waits 0.2 seconds, creates the start dialog only if requested, and clears the request either
    /// way.
    /// </summary>
    IEnumerator showStartDialog(float wait)
    {
        yield return new WaitForSeconds(0.2f);
        if (X.i.showStartDialog)
        {
            X.createNormeraStartDialogIfNeeded(transform, this);
        }
        X.i.showStartDialog = false;
    }

    /// <summary>
    /// Set and cleared by the DialogManagerDelegate callbacks; IEndRound polls it every 0.1 seconds
    /// to wait out a dialog.
    /// </summary>
    [HideInInspector]
    public bool dialog;
    [HideInInspector]
    public bool musicDuringDialog;
    [HideInInspector]
    public bool winOnDialogClose;

    /// <summary>
    /// Returns false for levels above 19. The dialog text is read by reflection from a static field
    /// on DialogManager named TUTORIAL_{id}_1 or STORY_{Level+1}_{id}; Level 4 with id 2 reads
    /// STORY_5_2. A missing field makes GetField return null and GetValue throw, which is caught,
    /// logged and reported as false.
    /// </summary>
    public bool showDialog(int id)
    {
        Debug.Log("DIALOG " + id);
        if (X.i.Level > 19) return false;
        if (X.i.IsTutorial())
        {
            try {
                System.Type type = typeof(DialogManager);
                string fieldName = "TUTORIAL_" + (id) + "_1";
                System.Reflection.FieldInfo fieldInfo = type.GetField(fieldName);
                string output = (string)fieldInfo.GetValue(null);
                X.createNormeraDialog(transform, this, output);
                return true; }catch(System.Exception exc) {

                Debug.Log("dialog Exception " + exc);
                return false;
            }
        } else
        {
        try
        {
            var type = typeof(DialogManager);
            string fieldName = "STORY_" + (X.i.Level + 1) + "_" + (id);
            FieldInfo fieldInfo = type.GetField(fieldName);
            string output = (string)fieldInfo.GetValue(null);
            X.createNormeraDialog(transform, this, output);
            return true;
        }
        catch(System.Exception exc) {

            Debug.Log("dialog Exception " + exc);
            return false;
        }
        }
    }

    //creates an window to ask players to rate the app
    public void CreateRateDialog()
    {
        // Spawns the rate prompt prefab at a fixed position; no reference to it is kept.
        GameObject rateDialog = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/rateDialog"), new Vector3(360, 600, -340), Quaternion.identity);
    }

    /// <summary>
    /// Filled by loadSounds; all one-shot calls use index 4, so this object needs at least five
    /// AudioSource components.
    /// </summary>
    private new AudioSource[] audioSources;
}
