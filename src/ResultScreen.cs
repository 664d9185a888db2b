/*
 * Runs an end-of-level results window: a prefab shows a win or fail badge, three stat rows
 * (credits, structures, enemies) with numbers that count up, localized buttons, and an optional
 * rewarded-video offer that grants extra coins. Callers follow the order in the class summary:
 * setLevelResult picks the badge and records which buttons to reveal, setValue and setDefaultValue
 * supply the numbers, and animateBadge starts the intro. Update then drives every animation from
 * shared flags: badge arrival, camera shake, the light overlay, the number counters, and the
 * highlighted credits row after a finished video. Buttons stay hidden until the enemies counter is
 * nearly done, then fade in. Button handlers report to a ResultScreenDelegate and destroy the
 * window, but they are ignored while the video coin animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Advertisements;
using System.Xml.Serialization;


/// <summary>
/// Result screen.
/// 
/// 
/// INIT
/// 1. create object
/// 2. set Level Result
/// 3. set coll values
/// 4. call method animate
/// </summary>
public class ResultScreen : MonoBehaviour {

    /// <summary>
    /// Lerp rate for the shake amplitude; with Update's fixed 0.016 step, maxShaking moves 9.6% of
    /// the way to zero each frame.
    /// </summary>
    private const float shakingSpeed = 6f;
    public tk2dCamera resultScreenCam;
    public GameObject creditsCollected;
    public GameObject creditsCollectedHighlighted;
    public GameObject enemiestKilled;
    public GameObject structuresDestroyed;
    /// <summary>
    /// Static, so it describes the latest window: animateBadge sets it and closeWindow clears it.
    /// </summary>
    public static bool isVisible;
    public tk2dTextMesh levelResultTxt;
     public tk2dTextMesh levelNumber;
    public tk2dTextMesh rewardText;
    /// <summary>
    /// Captured in Awake before animateBadge triples the title scale; the badge animation lerps
    /// back to it and snaps to it at the end.
    /// </summary>
    private Vector3 levelResultTxtDefScale;
    public GameObject badgeWinGO;
    public GameObject badgeFailGO;
    public GameObject btn_continue;
    public GameObject btn_retry;
    public GameObject btn_menu;
    public GameObject btn_video;
	public GameObject btn_video_decor;

    /// <summary>
    /// Dimming layer that AnimateForceVideo fades in; rewardVideoPlayed hides it again whatever the
    /// ad result.
    /// </summary>
    public tk2dSprite force_video_bg;
   

    private tk2dSlicedSprite badgeWinSprite;
    private tk2dSlicedSprite badgeWinSpriteLightOverlay;
    private tk2dSlicedSprite badgeWinShadow;
    private tk2dSlicedSprite badgeFailSprite;
    private tk2dSlicedSprite badgeFailShadow;
    /// <summary>
    /// Shadow alpha read in setLevelResult, so the badge animation fades the shadow back to its
    /// prefab opacity rather than to 1.
    /// </summary>
    private float currentBadgeShadowDefOpacity;
    /// <summary>
    /// Indices into badgeWin and badgeFail; they match Awake adding the sprite first and the shadow
    /// second.
    /// </summary>
    private int BADGE_SPRITE = 0;
    private int BADGE_SHADOW = 1;
    private List<tk2dSlicedSprite> badgeWin = new List<tk2dSlicedSprite>();
    private List<tk2dSlicedSprite> badgeFail = new List<tk2dSlicedSprite>();
    /// <summary>
    /// Stat rows in the order credits, structures, enemies; code elsewhere reads objectsToShow[0]
    /// as the credits row.
    /// </summary>
    private List<ResultScreenObj> objectsToShow = new List<ResultScreenObj>();

    /// <summary>
    /// The video offer appears only once CommonScript.Instance.time is above 20.
    /// </summary>
    private float offerTime = 20f;
    /// <summary>
    /// After this many offers in a row, the dimming overlay is shown with the offer and the counter
    /// resets.
    /// </summary>
    private int offerForceValue = 10;
    /// <summary>
    /// Flat reward for small runs; 90% of it (180) picks flat versus doubling in Awake, and 80%
    /// (160) decides whether the coin-doubler image shows.
    /// </summary>
    private int addCoinsValue = 200;

    /// <summary>
    /// The badge and title start at 3 times their size and the shadow at 0.1 times, then lerp back
    /// to the sizes saved in setLevelResult.
    /// </summary>
    private float maxBadgeSize = 3;
    private float minShadowSize = 0.1f;
    /// <summary>
    /// Used as a lerp rate; alpha fades use half of it (10), so at a 0.016 step alpha covers 16% of
    /// the remaining distance per frame.
    /// </summary>
    private float badgeEffectSpeed = 20;

    public ParticleSystem smoke;
    public ParticleSystem smoke_ring;

    public GameObject light_rays;

    /// <summary>
    /// Reset to badgeEffectSpeed by animateBadge and multiplied by 1.08 each badge frame, so the
    /// vertical slide speeds up until Lerp's clamped t reaches 1 and the badge lands.
    /// </summary>
    private float arrivingAcceleration = 0;
    private float arrivingAccelerationDef = 1.08f;
    private float arrivingOffset = 50;
    /// <summary>
    /// The one-shot source and the looping counting source, taken from the component order in
    /// Awake.
    /// </summary>
    private AudioSource sound;
    private AudioSource soundLooping;
    public AudioClip clipScoreHit, clipScoreHit2, clipMedalHit, clipButtonClick, clipDoubleCoins, clipNumbersCounting, clipPokladna;
    /// <summary>
    /// Coins the video grants, chosen in Awake; videoClicked adds it to the counter target and
    /// doubleTheCoins hands it on.
    /// </summary>
    private int rewardValue = 0;


    /// <summary>
    /// A separate copy of the credits row, shown over it while the video reward animates.
    /// </summary>
    private ResultScreenObj creditsCollectedHighlightedObjects;
    private bool creditsCollectedHighlightedRevealing = false;
	/// <summary>
	/// True from animateDoubleCoins until the highlighted row has faded out; continue, retry and
	/// menu return early while it is set.
	/// </summary>
	private bool creditsAnimationPlaying = false;
    private float creditsCollectedHighlightedAlpha = 0;
    /// <summary>
    /// SmoothDamp velocity for the highlighted reveal; it must persist between frames, so it is a
    /// field.
    /// </summary>
    private float creditsCollectedHighlightedAlphaAnimV = 0;


    /// <summary>
    /// Runs during Instantiate in createWindow, so theDelegate is still null here. Every lookup
    /// below uses fixed child names, so the prefab must contain them.
    /// </summary>
    void Awake () {
        
        // Loads the persisted offer counters so the forced-offer count carries over between
        // windows and sessions.
        X.i.videoOffers = PlayerPrefs.GetInt ("videoOffers", 0);
        X.i.videoWatched = PlayerPrefs.GetInt ("videoWatched", 0);

        // Needs at least two AudioSources: index 0 plays one-shots, index 1 loops the counting
        // sound and stays paused until a counter moves.
        AudioSource[] res = GetComponents<AudioSource>();
        sound = res[0];
        soundLooping = res[1];
        soundLooping.Pause();

            // These caches have to be filled before the setValue and setLabelText calls below,
            // which write through them.
            val_creditsCollected = getValueTextMesh(creditsCollected);
            val_enemiestKilled = getValueTextMesh(enemiestKilled);
            val_structuresDestroyed = getValueTextMesh(structuresDestroyed);

            label_creditsCollected = getLabelTextMesh(creditsCollected);
            label_enemiestKilled = getLabelTextMesh(enemiestKilled);
            label_structuresDestroyed = getLabelTextMesh(structuresDestroyed);

            badgeWinSprite = badgeWinGO.transform.FindChild("graphics").GetComponent<tk2dSlicedSprite>();
            badgeWinSpriteLightOverlay = badgeWinGO.transform.FindChild("graphics_overlay").GetComponent<tk2dSlicedSprite>();
            badgeWinShadow = badgeWinGO.transform.FindChild("shadow").GetComponent<tk2dSlicedSprite>();
            
            // Adding the sprite first and the shadow second is what makes BADGE_SPRITE (0) and
            // BADGE_SHADOW (1) point at the right entries.
            badgeWin.Add(badgeWinSprite);
            badgeWin.Add(badgeWinShadow);

            badgeFailSprite = badgeFailGO.transform.FindChild("graphics").GetComponent<tk2dSlicedSprite>();
            badgeFailShadow = badgeFailGO.transform.FindChild("shadow").GetComponent<tk2dSlicedSprite>();

            badgeFail.Add(badgeFailSprite);
            badgeFail.Add(badgeFailShadow);

            // Both badges stay hidden until setLevelResult turns one on; the light overlay stays
            // hidden until the badge finishes arriving.
            badgeWinGO.SetActive(false);
            badgeFailGO.SetActive(false);
            badgeWinSpriteLightOverlay.gameObject.SetActive(false);

            setValue(ResultScreenItemType.Credits_Collected,0);
            setValue(ResultScreenItemType.Enemies_Killed,0);
            setValue(ResultScreenItemType.Structures_Destroyed, 0);

            setLabelText(ResultScreenItemType.Credits_Collected, LocalizationManager.i.GetText(LString.CREDITS_COLLECTED));
            // Spaces become line breaks so a two-word label stacks on two lines; a one-word
            // translation stays on one line.
            setLabelText(ResultScreenItemType.Enemies_Killed, LocalizationManager.i.GetText(LString.ENEMIES_KILLED).Replace(" ", "" + '\n')); //ZABITE-NEPRATELE
            setLabelText(ResultScreenItemType.Structures_Destroyed, LocalizationManager.i.GetText(LString.BUILDINGS_DESTROYED).Replace(" ", "" +  '\n')); //ZNICENE-BUDOVY

            startTime = Time.time;


            changeTextInButton(btn_continue, LocalizationManager.i.GetText(LString.CONTINUE));
            changeTextInButton(btn_retry, LocalizationManager.i.GetText(LString.RETRY));
            changeTextInButton(btn_menu, LocalizationManager.i.GetText(LString.UPGRADE));

            // German text for the menu button is shrunk to 0.68 so it fits the button.
            if (LocalizationManager.i.GetCurrentLanguage().Equals("de")) { //resize for german
                changeTextScaleInButton(btn_menu, 0.68f);
            }

            ResultScreenObj resObjCredits = new ResultScreenObj();
            ResultScreenObj resObjStructures = new ResultScreenObj();
            ResultScreenObj resObjEnemies = new ResultScreenObj();

            // idx gives the row order; doCascadeAnim picks a sound by it, and rows with idx 3 or
            // above would use the second clip.
            resObjCredits.idx = 0;
            resObjStructures.idx = 1;
            resObjEnemies.idx = 2;
                      
            

            resObjCredits.parent = creditsCollected;
            resObjStructures.parent = structuresDestroyed;
            resObjEnemies.parent = enemiestKilled;

            resObjCredits.icon = getIconSprite(creditsCollected);
            resObjStructures.icon = getIconSprite(structuresDestroyed);
            resObjEnemies.icon = getIconSprite(enemiestKilled);

			resObjCredits.bg = getBgSprite(creditsCollected);
			resObjStructures.bg = getBgSprite(structuresDestroyed);
            resObjEnemies.bg = getBgSprite(enemiestKilled);


            resObjCredits.value = val_creditsCollected;
            resObjStructures.value = val_structuresDestroyed;
            resObjEnemies.value = val_enemiestKilled;

            resObjCredits.label = label_creditsCollected;
            resObjStructures.label = label_structuresDestroyed;
            resObjEnemies.label = label_enemiestKilled;

            resObjCredits.icon2 = getIcon2Sprite(creditsCollected);

            if (resObjCredits.icon2 != null)
            {
                resObjCredits.icon2.gameObject.SetActive(false);
            }

            // Rows start finished and not animating, so Update counts all three as done and
            // resultScreenObjectsAnimating stays false unless something sets finishedAnimating
            // back to false.
            resObjCredits.animating = false;
            resObjStructures.animating = false;
            resObjEnemies.animating = false;

            resObjCredits.finishedAnimating = true;
            resObjStructures.finishedAnimating = true;
            resObjEnemies.finishedAnimating = true;

            objectsToShow.Add(resObjCredits);
            objectsToShow.Add(resObjStructures);
            objectsToShow.Add(resObjEnemies);



            // The highlighted copy gets its value, label, icon and doubler image from the second
            // prefab row; its bg is left unset.
            creditsCollectedHighlightedObjects = new ResultScreenObj();
            creditsCollectedHighlightedObjects.value = getValueTextMesh(creditsCollectedHighlighted);
            creditsCollectedHighlightedObjects.label = getLabelTextMesh(creditsCollectedHighlighted);
            creditsCollectedHighlightedObjects.icon = getIconSprite(creditsCollectedHighlighted);
            creditsCollectedHighlightedObjects.icon2 = getIcon2Sprite(creditsCollectedHighlighted);

            creditsCollectedHighlightedObjects.parent = creditsCollectedHighlighted;

            // Hidden until animateDoubleCoins, which shows it and starts its fade.
            creditsCollectedHighlighted.SetActive(false);
            levelResultTxtDefScale = levelResultTxt.scale;

            
            string rewardedVideoZone = "rewardedVideo";

            // The offer needs both a ready "rewardedVideo" ad and a run longer than offerTime;
            // otherwise the video button and its decoration are hidden.
            if (Advertisement.IsReady(rewardedVideoZone) && CommonScript.Instance.time > offerTime)
            {
                
                // Example: 150 coins is below 180, so the text offers a flat 200 (the "200" in the
                // localized string is replaced) and rewardValue is 200.
                if(CommonScript.Instance.coinsCollected < addCoinsValue*0.9f)
                {
                    rewardText.text = LocalizationManager.i.GetText(LString.VIDEO_ADD_COINS).Replace("200", "" + addCoinsValue);
                    rewardValue = addCoinsValue;
                }
                else
                {
                    rewardText.text = LocalizationManager.i.GetText(LString.VIDEO_DOUBLE_COINS);
                    // Example: 300 coins gives rewardValue 300, so the video doubles the run's
                    // coins.
                    rewardValue = CommonScript.Instance.coinsCollected;
                }

                // This also sets videoBtnShouldShow, so the video button comes back with the other
                // buttons even though setLevelResult hides it.
                showVideoButton();

                X.i.videoOffers++;
                PlayerPrefs.SetInt("videoOffers", X.i.videoOffers);
                
                Debug.Log("vide offers = " + X.i.videoOffers);

                // Example: the tenth offer starts the dimming overlay and resets the stored
                // counter to 0.
                if (X.i.videoOffers >= offerForceValue)
                {
                    StartCoroutine(AnimateForceVideo());

                    X.i.videoOffers = 0;
                    PlayerPrefs.SetInt("videoOffers", 0);
                }

                Debug.Log("VIDEO READY");
            }
            else
            {
                hideVideoButton();
                Debug.Log("VIDEO NOT READY");
            }

    }
    /// <summary>
    /// Waits 3 seconds, then fades the dimming layer from transparent toward 0.8 alpha over half a
    /// second.
    /// </summary>
    IEnumerator AnimateForceVideo()
    {
        force_video_bg.gameObject.SetActive(true);
        Color col = force_video_bg.color;
        float time = 0;
        float duration = 0.5f;

        yield return new WaitForSeconds(3);

        while(time < duration)
        {
            col.a = Mathf.SmoothStep(0, 0.8f, time / duration);
            // Time advances by the same 0.03 as the wait. The last sample taken is at 0.48, so the
            // final alpha ends just under 0.8.
            time += 0.03f;
            force_video_bg.color = col;
            yield return new WaitForSeconds(0.03f);
        }

    }
    
    /// <summary>
    /// Starts the video reward sequence: reveals the highlighted credits row, shows the doubler
    /// image when the run earned enough, and starts the credit counter toward the target set in
    /// videoClicked.
    /// </summary>
    public void animateDoubleCoins()
    {

		creditsAnimationPlaying = true;
        creditsCollectedHighlighted.SetActive(true);

        // The highlighted row starts from the number already shown, so the count-up continues from
        // it with no jump.
        creditsCollectedHighlightedObjects.value.text = val_creditsCollected.text;

        // Every part starts transparent; Update raises them together through
        // creditsCollectedHighlightedAlpha.
        setAlpha(creditsCollectedHighlightedObjects.value, 0);
        setAlpha(creditsCollectedHighlightedObjects.label, 0);
        setAlpha(creditsCollectedHighlightedObjects.icon, 0);

        if (creditsCollectedHighlightedObjects.icon2 != null)
        {
            setAlpha(creditsCollectedHighlightedObjects.icon2, 0);
        }
        if (creditsCollectedHighlightedObjects.bg != null)
        {
            setAlpha(creditsCollectedHighlightedObjects.bg, 0);
        }
        

        // Both flags are needed: animating enables the Update block and revealing picks its
        // fade-in half.
        creditsCollectedHighlightedObjects.animating = true;
        creditsCollectedHighlightedRevealing = true;

        if (objectsToShow[0].icon2 != null)
        {
            // Example: with 160 coins or more the doubler image shows on the normal credits row;
            // below that the highlighted row's doubler image is turned off.
            if (CommonScript.Instance.coinsCollected >= addCoinsValue * 0.8f)
            {
                objectsToShow[0].icon2.gameObject.SetActive(true);

            }
            else
            {
                creditsCollectedHighlightedObjects.icon2.gameObject.SetActive(false);
            }

            if (X.isSoundOn())
            {
                sound.PlayOneShot(clipDoubleCoins);
            }
        }

        // Update counts credits from creditsToShow up to creditsToShow2, and writes each step to
        // the normal row and the highlighted row.
        animateVideoCoinsCounter = true;

        light_rays.SetActive(true);
        Debug.Log("GGG: animateDoubleCoins()");
	}

    /// <summary>
    /// Changes only alpha and keeps the current RGB; the overloads cover the three tk2d types used
    /// here.
    /// </summary>
    public void setAlpha(tk2dTextMesh item, float alpha)
    {
        item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
    }
    public void setAlpha(tk2dSprite item, float alpha)
    {
        item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
    }
    public void setAlpha(tk2dSlicedSprite item, float alpha)
    {
        item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
    }

    /// <summary>
    /// Must run before animateBadge, which reads currentBadge and the default sizes saved here.
    /// Picks the win or fail badge and title. The ShouldShow flags record which buttons
    /// setVisualValue reveals later.
    /// </summary>
    public void setLevelResult(ResultScreenLevelResultTYpe res)
    {
        result = res;

        if (res != ResultScreenLevelResultTYpe.Failed)
        {
            levelResultTxt.text = LocalizationManager.i.GetText(LString.RESULT_SUCCESS);
            currentBadge = badgeWin;

            badgeWinGO.SetActive(true);
            badgeFailGO.SetActive(false);

            if (btn_continue != null)
            {
                btn_continue.SetActive(true);
            }



            if (btn_menu != null)
            {
                btn_menu.SetActive(false);
            }

            if (btn_retry != null)
            {
                btn_retry.SetActive(false);
            }

            // A win offers only continue; a failure offers menu and retry.
            continueBtnShouldShow = true;
            menuBtnShouldShow = false;
            retryBtnShouldShow = false;
            
        }
        else
        {
            levelResultTxt.text = LocalizationManager.i.GetText(LString.RESULT_FAILED);
            currentBadge = badgeFail;

            badgeWinGO.SetActive(false);
            badgeFailGO.SetActive(true);
            if (btn_continue != null)
            {
                btn_continue.SetActive(false);
            }



            if (btn_menu != null)
            {
                btn_menu.SetActive(true);
            }

            if (btn_retry != null)
            {
                btn_retry.SetActive(true);
            }

            continueBtnShouldShow = false;
            menuBtnShouldShow = true;
            retryBtnShouldShow = true;
            
        }

        // Sizes and shadow opacity are saved before animateBadge scales them, so the animation
        // knows where to return.
        currentBadgeDefaultDimensions = new Vector2(currentBadge[BADGE_SPRITE].dimensions.x, currentBadge[BADGE_SPRITE].dimensions.y);
        currentBadgeShadowDefaultDimensions = new Vector2(currentBadge[BADGE_SHADOW].dimensions.x, currentBadge[BADGE_SHADOW].dimensions.y);

        currentBadgeShadowDefOpacity = currentBadge[BADGE_SHADOW].color.a;



        // Every button is hidden here whatever the result; they reappear when the enemies counter
        // passes 0.975 in setVisualValue.
        if (btn_continue != null)
        {
            btn_continue.SetActive(false);
        }




        if (btn_menu != null)
        {
            btn_menu.SetActive(false);
        }

        if (btn_retry != null)
        {
            btn_retry.SetActive(false);
        }

        if (btn_video != null)
        {
            btn_video.SetActive(false);
        }

    }

    void changeTextInButton(GameObject go, string txt)
    {
        // Expects the path ButtonGraphic/Text under the button.
        GameObject textGo = go.gameObject.transform.FindChild("ButtonGraphic").gameObject.transform.FindChild("Text").gameObject;
        tk2dTextMesh textMesh = textGo.GetComponent<tk2dTextMesh>();

        textMesh.text = txt;
    }

    void changeTextScaleInButton(GameObject go, float scale)
    {
        GameObject textGo = go.gameObject.transform.FindChild("ButtonGraphic").gameObject.transform.FindChild("Text").gameObject;
        tk2dTextMesh textMesh = textGo.GetComponent<tk2dTextMesh>();

        // Sets a uniform scale and replaces the mesh's existing scale.
        textMesh.scale = Vector3.one * scale;
    }
    
    
    public void centerWindow()
    {

    }

    /// <summary>
    /// Loads and instantiates the ResultScreen prefab. Awake has already run when the delegate is
    /// attached, so nothing in Awake can use it.
    /// </summary>
    public static ResultScreen createWindow(ResultScreenDelegate _delegate)
    {
        // Places the window at the screen centre divided by X.i.ratioW on both axes, at z -150.
        GameObject newScreenGO = Instantiate(Resources.Load("prefabs/ui/ResultScreen"), new Vector3(Screen.width * 0.5f / X.i.ratioW, Screen.height * 0.5f / X.i.ratioW, -150), Quaternion.identity) as GameObject;
        ResultScreen newScreen = newScreenGO.GetComponent<ResultScreen>();
        newScreen.theDelegate = _delegate;
        return newScreen;
    }

    /// <summary>
    /// These lookups require children named value, label, icon, coinDoublerImg and bg under the
    /// given row.
    /// </summary>
    tk2dTextMesh getValueTextMesh(GameObject obj)
    {
        return obj.transform.FindChild("value").gameObject.GetComponent<tk2dTextMesh>();
    }
    tk2dTextMesh getLabelTextMesh(GameObject obj)
    {
        return obj.transform.FindChild("label").gameObject.GetComponent<tk2dTextMesh>();
    }
    tk2dSprite getIconSprite(GameObject obj)
    {
        return obj.transform.FindChild("icon").gameObject.GetComponent<tk2dSprite>();
    }
    tk2dSprite getIcon2Sprite(GameObject obj)
    {
        return obj.transform.FindChild("coinDoublerImg").gameObject.GetComponent<tk2dSprite>();
    }
    tk2dSlicedSprite getBgSprite(GameObject obj)
    {
        return obj.transform.FindChild("bg").gameObject.GetComponent<tk2dSlicedSprite>();
    }

    /// <summary>
    /// Clears the static flag before destroying the window, so isVisible is false once it closes.
    /// </summary>
    void closeWindow()
    {
        isVisible = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// Raises the credit counter target and hides the button before showing the ad, so it can't be
    /// tapped again while the ad plays.
    /// </summary>
    public void videoClicked()
    {
        // Example: credits shows 300 and rewardValue is 300, so the counter will later run up to
        // 600.
        creditsToShow2 = credits + rewardValue;

        CommonScript.Instance.playSoundUI(clipButtonClick, 1);

        string rewardedVideoZone = "rewardedVideo";

        hideVideoButton();
        // The ad result arrives through this callback and goes to rewardVideoPlayed.
        Advertisement.Show(rewardedVideoZone, new ShowOptions { resultCallback = result => {
            rewardVideoPlayed(result);
		    }});
    }

    /// <summary>
    /// A finished ad starts the reward animation and resets the offer counter, as well as the
    /// X.i.lastInterstitial and X.skipStaticAd values. Failed or skipped ads bring the offer back.
    /// </summary>
    public void rewardVideoPlayed(ShowResult result) {
        
		switch(result)
		{
            case ShowResult.Finished: 
                Debug.Log ("Finished");
                animateDoubleCoins ();
                X.i.lastInterstitial = 0;
                X.i.videoOffers = 0;
                PlayerPrefs.SetInt("videoOffers", 0);
                X.skipStaticAd = true;
                break;

            case ShowResult.Failed:
                Debug.Log ("Failed");
                showVideoButton ();
                break;

            case ShowResult.Skipped:
                Debug.Log ("Skipped");
                showVideoButton ();
                break;
		}

        // The dimming layer is hidden on every result, whether or not it was shown.
        force_video_bg.gameObject.SetActive(false);
	}

    /// <summary>
    /// On a win this may open the rate dialog once and keep the window open. The next click then
    /// continues, because RateShown is now 1.
    /// </summary>
    public void continueClicked()
    {
        if (creditsAnimationPlaying) return;

        CommonScript.Instance.playSoundUI(clipButtonClick, 1);

        if (result != ResultScreenLevelResultTYpe.Failed)
        {
            Debug.Log("result level " + X.i.Level);
			// Shown when ShowRate is 1 or the level is 2, and only if RateShown is still 0.
			if ((PlayerPrefs.GetInt ("ShowRate") == 1 || X.i.Level == 2) && PlayerPrefs.GetInt ("RateShown") == 0) {
				PlayerPrefs.SetInt ("RateShown", 1);
				CommonScript.Instance.CreateRateDialog ();
			} else {
                // The delegate is optional; the window closes even without one.
                if (theDelegate != null)
                {
                    theDelegate.resultScreenContinueClicked();
                }
                closeWindow();
            }

        }
        else
        {
            if (theDelegate != null)
            {
                theDelegate.resultScreenContinueClicked();
            }
            closeWindow();
        }

    }

    public void retryClicked()
    {
        if (creditsAnimationPlaying) return;

        CommonScript.Instance.playSoundUI(clipButtonClick, 1);

        if (theDelegate != null)
        {
            theDelegate.resultScreenRetryClicked();
        }
        closeWindow();
    }

    public void menuClicked()
    {
        if (creditsAnimationPlaying) return;

        CommonScript.Instance.playSoundUI(clipButtonClick, 1);

        if (theDelegate != null)
        {
            theDelegate.resultScreenMenuClicked();
        }
        closeWindow();
    }
    /// <summary>
    /// Plays a clip through CommonScript.Instance after a delay; the sound keeps the delay given
    /// and is not tied to any other animation.
    /// </summary>
    public void playSoundDelayed(AudioClip sound, float delay)
    {
        StartCoroutine(doPlaySoundDelayed(sound, delay));
    }

    IEnumerator doPlaySoundDelayed(AudioClip sound, float delay)
    {
        yield return new WaitForSeconds(delay);
        CommonScript.Instance.playSoundUI(sound, 1);
    }

    public void setLevelNumber(int _levelNumber)
    {
        // Shows the localized word for level, a space, then the number.
        levelNumber.text = LocalizationManager.i.GetText(LString.LEVEL) + " " + _levelNumber;
    }

    public void setLabelText(ResultScreenItemType type, string str)
    {
        switch (type)
        {
            case ResultScreenItemType.Credits_Collected:
                label_creditsCollected.text = str;
                break;
            case ResultScreenItemType.Enemies_Killed:
                label_enemiestKilled.text = str;
                break;
            case ResultScreenItemType.Structures_Destroyed:
                label_structuresDestroyed.text = str;
                break;
        }
    }
    /// <summary>
    /// Writes the number to its row and keeps it as an int; the credits value is what videoClicked
    /// adds the reward to.
    /// </summary>
    public void setValue(ResultScreenItemType type, int val)
    {
        switch (type)
        {
            case ResultScreenItemType.Credits_Collected:
                val_creditsCollected.text = "" + val;
                credits = val;
                break;
            case ResultScreenItemType.Enemies_Killed:
                val_enemiestKilled.text = "" + val;
                enemiesKilled = val;
                break;
            case ResultScreenItemType.Structures_Destroyed:
                val_structuresDestroyed.text = "" + val;
                buildingsDestroyed = val;
                break;
        }
    }
    /// <summary>
    /// Sets the start of a counter to 0 and its target to val; Update counts up once
    /// animateEnemiesAndBuildingsCounter is set.
    /// </summary>
    public void setDefaultValue(ResultScreenItemType type, int val)
    {
        switch (type)
        {
            case ResultScreenItemType.Credits_Collected:
                creditsToShow = 0;
                creditsToShow2 = val;
                break;
            case ResultScreenItemType.Enemies_Killed:
                enemiesKilledToShow = 0;
                enemiesKilledToShow2 = val;
                break;
            case ResultScreenItemType.Structures_Destroyed:
                buildingsDestroyedToShow = 0;
                buildingsDestroyedToShow2 = val;
                break;
        }
    }

    /// <summary>
    /// Puts the badge and title in their start state (bigger, 50 units higher, transparent), then
    /// starts the coroutine that turns on the Update animation.
    /// </summary>
    public void animateBadge()
    {
        isVisible = true;

        // Resets the slide speed so every arrival begins at the same rate.
        arrivingAcceleration = badgeEffectSpeed;

        currentBadge[BADGE_SPRITE].dimensions = new Vector2(currentBadge[BADGE_SPRITE].dimensions.x * maxBadgeSize, currentBadge[BADGE_SPRITE].dimensions.y * maxBadgeSize);
        currentBadge[BADGE_SHADOW].dimensions = new Vector2(currentBadge[BADGE_SHADOW].dimensions.x * minShadowSize, currentBadge[BADGE_SHADOW].dimensions.y * minShadowSize);

        currentBadge[BADGE_SPRITE].gameObject.transform.localPosition = new Vector3(currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.x, currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.y + arrivingOffset, currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.z);

        currentBadge[BADGE_SPRITE].color = new Color(currentBadge[BADGE_SPRITE].color.r, currentBadge[BADGE_SPRITE].color.g, currentBadge[BADGE_SPRITE].color.b, 0);
        currentBadge[BADGE_SHADOW].color = new Color(currentBadge[BADGE_SHADOW].color.r, currentBadge[BADGE_SHADOW].color.g, currentBadge[BADGE_SHADOW].color.b, 0);

        levelResultTxt.scale = new Vector3(levelResultTxt.scale.x * maxBadgeSize, levelResultTxt.scale.y * maxBadgeSize, levelResultTxt.scale.z);

        levelResultTxt.gameObject.transform.localPosition = new Vector3(levelResultTxt.gameObject.transform.localPosition.x, levelResultTxt.gameObject.transform.localPosition.y + arrivingOffset, levelResultTxt.gameObject.transform.localPosition.z);

        levelResultTxt.color = new Color(levelResultTxt.color.r, levelResultTxt.color.g, levelResultTxt.color.b, 0);

        // Cleared here so doAnimateBadge doesn't wait on a stale value before Update next counts
        // the rows.
        resultScreenObjectsAnimating = false;


        StartCoroutine(doAnimateBadge());
    }

    /// <summary>
    /// Marks each row as animating with a 0.45 second gap between them, and plays a delayed hit
    /// sound for each.
    /// </summary>
    IEnumerator doCascadeAnim()
    {
        foreach (ResultScreenObj obj in objectsToShow)
        {
            obj.animating = true;

            if (obj.idx >= 3)
            {
                
                 playSoundDelayed(clipScoreHit2, SoundsDelays.RESULT_SCREEN_SCORE_DELAY);
            }
            else
            {
                 playSoundDelayed(clipScoreHit, SoundsDelays.RESULT_SCREEN_SCORE_DELAY);
            }

            yield return new WaitForSeconds(0.45f);
        }
    }


    /// <summary>
    /// Set by Update each frame: true while any row in objectsToShow is not yet finishedAnimating.
    /// </summary>
    bool resultScreenObjectsAnimating = false;

    /// <summary>
    /// Polls every 0.01 seconds until the rows are done, then plays the medal sound and hands the
    /// badge animation to Update.
    /// </summary>
    IEnumerator doAnimateBadge()
    {
        while (resultScreenObjectsAnimating)
        {
            yield return new WaitForSeconds(0.01f);
        }

        playSoundDelayed(clipMedalHit, SoundsDelays.RESULT_SCREEN_SCORE_DELAY);
        animatingBadge = true;
    }

    /// <summary>
    /// True from doAnimateBadge until the badge sprite alpha passes 0.92 in Update.
    /// </summary>
    bool animatingBadge = false;
    float startTime;

    //BUTTONS
    public List<tk2dSlicedSprite> buttonsSprited;
    /// <summary>
    /// Sprites and texts whose alpha setButtonsAlpha sets together while the buttons fade in.
    /// </summary>
    public List<tk2dTextMesh> buttonsTexts;

    /// <summary>
    /// Starts at 0 and approaches 1 once any button is active.
    /// </summary>
    float buttonsAlpha = 0;
    bool showButtons = false;

    /// <summary>
    /// Each counter flag is cleared by setVisualValue when its lerpT reaches the end.
    /// </summary>
    bool animateVideoCoinsCounter = false;
    bool animateEnemiesAndBuildingsCounter = false;

    /// <summary>
    /// Runs every animation stage through flags: shake, row pop-in, badge arrival, light overlay,
    /// highlighted credits, counters and button fade.
    /// </summary>
    void Update()
    {

        // Escape leaves the results window by loading first_scene directly, without calling the
        // delegate.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CommonScript.Instance.loadScene("first_scene");
        }

        // Badge, shake and overlay steps use a fixed 0.016 step, so each of those frames moves the
        // same amount at any frame rate; rows and counters use Time.deltaTime.
        float delta = 0.016f;
        float gameDeltaTime = Time.deltaTime;

        if (shaking)
        {
            
                // The last offset is undone first, so each frame's camera offset replaces the
                // previous one instead of adding up.
                resultScreenCam.gameObject.transform.Translate(-shakingX, -shakingY, 0);
            
            // Example: a shake starting at 14 shrinks by about 9.6% per frame and falls below 0.1
            // after roughly 50 frames.
            maxShaking = Mathf.Lerp(maxShaking, 0, (shakingSpeed) * delta);
            shakingX = UnityEngine.Random.Range(-maxShaking, maxShaking);
            shakingY = UnityEngine.Random.Range(-maxShaking, maxShaking);
            
                resultScreenCam.gameObject.transform.Translate(shakingX, shakingY, 0);
            
            if (maxShaking <= 0.1f)
            {
                shaking = false;
            }
        } 


        int count = 0;

        foreach (ResultScreenObj obj in objectsToShow)
        {
            if (obj.animating)
            {
                

                if (obj.parent != null)
                {
                    // Scale moves toward one at rate 20 and alphas toward 1 at rate 10, both per
                    // second of real frame time.
                    obj.parent.transform.localScale = Vector3.Lerp(obj.parent.transform.localScale, Vector3.one, badgeEffectSpeed * gameDeltaTime);
                }
                
                if (obj.icon != null)
                {
                    obj.icon.color = new Color(obj.icon.color.r, obj.icon.color.g, obj.icon.color.b, Mathf.Lerp(obj.icon.color.a, 1, (badgeEffectSpeed / 2) * gameDeltaTime));
                }
                if (obj.bg != null)
                {
                    obj.bg.color = new Color(obj.bg.color.r, obj.bg.color.g, obj.bg.color.b, Mathf.Lerp(obj.bg.color.a, 1, (badgeEffectSpeed / 2) * gameDeltaTime));
                }
                if (obj.value != null)
                {
                    obj.value.color = new Color(obj.value.color.r, obj.value.color.g, obj.value.color.b, Mathf.Lerp(obj.value.color.a, 1, (badgeEffectSpeed / 2) * gameDeltaTime));
                }
                if (obj.label != null)
                {
                    obj.label.color = new Color(obj.label.color.r, obj.label.color.g, obj.label.color.b, Mathf.Lerp(obj.label.color.a, 1, (badgeEffectSpeed / 2) * gameDeltaTime));
                }

                obj.arrivingAcceleration *= arrivingAccelerationDef;

                if (obj.icon != null && obj.icon != null) //koniec animacie
                {
                    // An icon alpha above 0.92 ends the row: everything snaps to full, the camera
                    // gets a small shake of 4 to 6, and the row counts as finished.
                    if (obj.icon.color.a > 0.92f)
                    {
                        obj.parent.transform.localScale = Vector3.one;
                        obj.icon.color = new Color(obj.icon.color.r, obj.icon.color.g, obj.icon.color.b, 1.0f);
                        if (obj.icon2 != null)
                        {
                            Debug.Log("<b>WAAAAAAAAAAT</b>");
                            obj.icon2.color = new Color(obj.icon2.color.r, obj.icon2.color.g, obj.icon2.color.b, 1.0f);
                        }
                        if (obj.bg != null)
                        {
                            obj.bg.color = new Color(obj.bg.color.r, obj.bg.color.g, obj.bg.color.b, 1.0f);
                        }

                        startShake(4, 6);
                        obj.animating = false;
                        obj.finishedAnimating = true;

                    }
                }
            }

            if (obj.finishedAnimating)
            {
                count++;
            }



        }
        // doAnimateBadge waits while this is true.
        if (objectsToShow.Count == count)
        {
            resultScreenObjectsAnimating = false;
        }
        else
        {
            resultScreenObjectsAnimating = true;
        }






        if (animatingBadge)
        {
            levelResultTxt.scale = Vector3.Lerp(levelResultTxt.scale, levelResultTxtDefScale, badgeEffectSpeed * delta);
            // The slide uses arrivingAcceleration × 0.016 as t, starting at 0.32 and growing 8% a
            // frame. After about 15 frames t reaches 1, so Lerp lands the badge at y 0.
            levelResultTxt.gameObject.transform.localPosition = new Vector3(levelResultTxt.gameObject.transform.localPosition.x, Mathf.Lerp(levelResultTxt.gameObject.transform.localPosition.y, 0, arrivingAcceleration * delta), levelResultTxt.gameObject.transform.localPosition.z);
            levelResultTxt.color = new Color(levelResultTxt.color.r, levelResultTxt.color.g, levelResultTxt.color.b, Mathf.Lerp(levelResultTxt.color.a, 1, (badgeEffectSpeed / 2) * delta));


            // The title scale and badge sizes close 32% of the remaining gap per frame.
            currentBadge[BADGE_SPRITE].dimensions = Vector2.Lerp(currentBadge[BADGE_SPRITE].dimensions, currentBadgeDefaultDimensions, badgeEffectSpeed * delta);
            currentBadge[BADGE_SHADOW].dimensions = Vector2.Lerp(currentBadge[BADGE_SHADOW].dimensions, currentBadgeShadowDefaultDimensions, badgeEffectSpeed * delta);

            currentBadge[BADGE_SPRITE].gameObject.transform.localPosition = new Vector3(currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.x, Mathf.Lerp(currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.y, 0, arrivingAcceleration * delta), currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.z);






            // Alpha gains 16% of the remaining gap per frame: about 0.16 after frame 1, 0.29 after
            // frame 2, 0.50 after frame 4 and 0.92 after about 15.
            currentBadge[BADGE_SPRITE].color = new Color(currentBadge[BADGE_SPRITE].color.r, currentBadge[BADGE_SPRITE].color.g, currentBadge[BADGE_SPRITE].color.b,
                Mathf.Lerp(currentBadge[BADGE_SPRITE].color.a, 1, (badgeEffectSpeed / 2) * delta));

            currentBadge[BADGE_SHADOW].color = new Color(currentBadge[BADGE_SHADOW].color.r, currentBadge[BADGE_SHADOW].color.g, currentBadge[BADGE_SHADOW].color.b,
                Mathf.Lerp(currentBadge[BADGE_SHADOW].color.a, currentBadgeShadowDefOpacity, (badgeEffectSpeed / 2) * delta));


            arrivingAcceleration *= arrivingAccelerationDef;

            //zastavenie
            if (currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.y < 0)
            {
                // Keeps the badge from ending below its rest height.
                currentBadge[BADGE_SPRITE].gameObject.transform.localPosition = new Vector3(currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.x, 0, currentBadge[BADGE_SPRITE].gameObject.transform.localPosition.z);
            }

            // On failure, the smoke starts the first frame the badge alpha passes 0.25 (the second
            // frame). The activeInHierarchy check keeps it from being turned on again each frame.
            if (result == ResultScreenLevelResultTYpe.Failed)
            {
                if (currentBadge[BADGE_SPRITE].color.a > 0.25f && !smoke_ring.gameObject.activeInHierarchy)
                {
                    smoke_ring.gameObject.SetActive(true);
                    smoke.gameObject.SetActive(true);
                }
            }

            if (currentBadge[BADGE_SPRITE].color.a > 0.5f)
            {
                // The counters start once the badge is half visible (about frame 4), while it is
                // still landing.
                animateEnemiesAndBuildingsCounter = true;
            }


            // Past 0.92 alpha, every badge value snaps to its target and the badge ends with a big
            // shake of 14 to 20 and the light overlay pass.
            if (currentBadge[BADGE_SPRITE].color.a > 0.92f)
            { //koniec animacie badge

                levelResultTxt.scale = levelResultTxtDefScale;


                currentBadge[BADGE_SPRITE].dimensions = currentBadgeDefaultDimensions;
                currentBadge[BADGE_SHADOW].dimensions = currentBadgeShadowDefaultDimensions;


                levelResultTxt.color = new Color(levelResultTxt.color.r, levelResultTxt.color.g, levelResultTxt.color.b, 1.0f);

                currentBadge[BADGE_SPRITE].color = new Color(currentBadge[BADGE_SPRITE].color.r, currentBadge[BADGE_SPRITE].color.g, currentBadge[BADGE_SPRITE].color.b, 1.0f);
                currentBadge[BADGE_SHADOW].color = new Color(currentBadge[BADGE_SHADOW].color.r, currentBadge[BADGE_SHADOW].color.g, currentBadge[BADGE_SHADOW].color.b, currentBadgeShadowDefOpacity);

                animatingBadge = false;
                startShake(14, 20);
                animateOverlayEffect = true;
                animationOverlayEffectRevealing = true;
                // The overlay is a child of badgeWinGO, which setLevelResult turns off on failure,
                // so it can only be seen on a win.
                badgeWinSpriteLightOverlay.gameObject.SetActive(true);
            }


        }

        if (animateOverlayEffect)
        {

            if (animationOverlayEffectRevealing)
            {
                // Rises with a smooth time of 12 × 0.016 = 0.192 seconds until it passes 0.98,
                // then snaps to 1 and starts fading out.
                overlayEffectAlpha = Mathf.SmoothDamp(overlayEffectAlpha, 1, ref animVelocity, (12) * delta);

                if (overlayEffectAlpha > 0.98f)
                {
                    animationOverlayEffectRevealing = false;
                    overlayEffectAlpha = 1;
                }
            }
            else
            {
                // Loses 8% per frame, so it takes about 55 frames to drop below 0.01 and turn off.
                overlayEffectAlpha = Mathf.Lerp(overlayEffectAlpha, 0, 5 * delta);
                if (overlayEffectAlpha < 0.01f)
                {
                    animateOverlayEffect = false;
                    overlayEffectAlpha = 0;
                    badgeWinSpriteLightOverlay.gameObject.SetActive(false);
                }
            }

            
            badgeWinSpriteLightOverlay.color = new Color(badgeWinSpriteLightOverlay.color.r, badgeWinSpriteLightOverlay.color.g, badgeWinSpriteLightOverlay.color.b, overlayEffectAlpha);



        }

        // Two phases: a smooth reveal to full alpha that grants the coins, then a slow fade that
        // hides the row and unblocks the buttons.
        if (creditsCollectedHighlightedObjects.animating)
        {
            if (creditsCollectedHighlightedRevealing)
            {
                // The smooth time is 18 frame durations, so the reveal speed depends on frame
                // time.
                creditsCollectedHighlightedAlpha = Mathf.SmoothDamp(creditsCollectedHighlightedAlpha, 1.0f, ref creditsCollectedHighlightedAlphaAnimV, (18) * Time.deltaTime);

                if (creditsCollectedHighlightedAlpha > 0.98f)
                {
                    creditsCollectedHighlightedRevealing = false;
                    creditsCollectedHighlightedAlpha = 1;

                    // The doubler image on the highlighted row is turned on here if
                    // animateDoubleCoins left it off, but only with at least 160 coins.
                    if (!creditsCollectedHighlightedObjects.icon2.gameObject.activeInHierarchy)
                    {
                        if (CommonScript.Instance.coinsCollected >= addCoinsValue * 0.8f)
                        {
                            creditsCollectedHighlightedObjects.icon2.gameObject.SetActive(true);


                        }
                    }

					// Runs once per reveal, because revealing becomes false on the same frame.
					doubleTheCoins (); 

                   
                }
            }
            else
            {
                // Alpha is exactly 1 only on the first fade frame, so the normal row's doubler
                // image is set to full alpha once.
                if (creditsCollectedHighlightedAlpha == 1)
                {
                    if (objectsToShow[0].icon2 != null)
                    {
                        objectsToShow[0].icon2.color = new Color(objectsToShow[0].icon2.color.r, objectsToShow[0].icon2.color.g, objectsToShow[0].icon2.color.b, 1);
                    }
                }

                // Fades at rate 1 per second; once below 0.1 the row hides and the buttons respond
                // again.
                creditsCollectedHighlightedAlpha = Mathf.Lerp(creditsCollectedHighlightedAlpha, 0, 1 * Time.deltaTime);
                if (creditsCollectedHighlightedAlpha < 0.1f)
                {
                    creditsCollectedHighlightedObjects.animating = false;
                    creditsCollectedHighlightedAlpha = 0;
                    creditsCollectedHighlighted.SetActive(false);
					creditsAnimationPlaying = false;
                }
            }

            setAlpha(creditsCollectedHighlightedObjects.value, creditsCollectedHighlightedAlpha);
            setAlpha(creditsCollectedHighlightedObjects.label, creditsCollectedHighlightedAlpha);
            setAlpha(creditsCollectedHighlightedObjects.icon, creditsCollectedHighlightedAlpha);
            if (creditsCollectedHighlightedObjects.icon2 != null)
            {
                setAlpha(creditsCollectedHighlightedObjects.icon2, creditsCollectedHighlightedAlpha);
            }

        }

        if (animateVideoCoinsCounter)
        {
            // Uses lerpT slot 3, which only the video counter uses, so its timing starts fresh
            // even after the stat counters finished with theirs.
            int val = setVisualValue(creditsToShow, creditsToShow2, ResultScreenItemType.Credits_Collected, creditsCollectedHighlightedObjects, val_creditsCollected.text, ref lerpT[3]);
            // The looping sound stops when the target is reached; below it plays in 1.5 second
            // bursts each time the shown value changes.
            if (val == creditsToShow2)
            {
                soundLooping.Pause();
            }
            
            if (val != creditsToShow)
            {
                if (!soundLooping.isPlaying && X.isSoundOn())
                {
                    soundLooping.Play();
                    StartCoroutine(pauseLooping());
                }
            }

            creditsToShow = val;
            
            


        }

        if(animateEnemiesAndBuildingsCounter)
        {
            // Credits count up here too, using lerpT slot 2 and writing only the normal credits
            // row.
            int val = setVisualValue(creditsToShow, creditsToShow2, ResultScreenItemType.Credits_Collected, null, null, ref lerpT[2]);
            
            // The loop pauses as soon as the enemies counter reaches its target, or when buildings
            // and credits have both reached theirs.
            if (enemiesKilledToShow == enemiesKilledToShow2 || (buildingsDestroyedToShow == buildingsDestroyedToShow2 && creditsToShow == creditsToShow2))
            {
                soundLooping.Pause();
            }
            if (val != creditsToShow)
            {
                if (!soundLooping.isPlaying && X.isSoundOn())
                {
                    soundLooping.Play();
                    StartCoroutine(pauseLooping());
                }
            }

            // Enemies and buildings have separate lerpT slots but start together, so they reach
            // the end on the same frame.
            enemiesKilledToShow = setVisualValue(enemiesKilledToShow, enemiesKilledToShow2, ResultScreenItemType.Enemies_Killed, null, null, ref lerpT[0]);
            buildingsDestroyedToShow = setVisualValue(buildingsDestroyedToShow, buildingsDestroyedToShow2, ResultScreenItemType.Structures_Destroyed, null, null, ref lerpT[1]);
            
            creditsToShow = val;
            



        }

        // Fades buttons in only once one of them is active; each frame closes 4 × deltaTime of the
        // gap.
        if (areButtonsActive())
        {
            buttonsAlpha = Mathf.Lerp(buttonsAlpha, 1.0f, Time.deltaTime * 4.0f);
            setButtonsAlpha(buttonsAlpha);
        }
    }

    /// <summary>
    /// Limits each start of the looping count sound to 1.5 seconds unless it is started again.
    /// </summary>
    public IEnumerator pauseLooping()
    {
        yield return new WaitForSeconds(1.5f);
        soundLooping.Pause();
    }

    /// <summary>
    /// Progress slots per counter: 0 enemies, 1 buildings, 2 credits in the stats pass, 3 credits
    /// in the video pass. None is reset, so each runs once.
    /// </summary>
    float[] lerpT = new float[4];
    float lerpDuration = 3;
    /// <summary>
    /// Moves one counter a step from `from` toward `to`, writes the result to its row (and the
    /// highlighted row when rso is given), and returns it so the caller can store the shown value.
    /// </summary>
    private int setVisualValue(int from, int to, ResultScreenItemType _type, ResultScreenObj rso, string highlightedText, ref float lerpT)
    {
        
      
        

        // The velocity is local and starts at 4 every call, so SmoothDamp has no momentum carried
        // between frames.
        float velocity = 4;

        // lerpT is passed as SmoothDamp's delta time, so steps begin at zero and grow as progress
        // rises; the int cast truncates and the result never goes past `to`.
        int d =  (int)Mathf.SmoothDamp(from, to, ref velocity, 1, 7, lerpT);
     

        if (d > to) d = to;

        setValue(_type, d);

        if (rso != null)
        {
            rso.value.text = "" + d;
        }

        // lerpT gains deltaTime / 3; at 60 fps it is about 0.33 after one second and passes 0.98
        // after about 2.94 seconds, when the value snaps to `to` and the counter's flag is
        // cleared.
        if (lerpT < 0.98f)
        {
            lerpT += (Time.deltaTime) / lerpDuration;
        }
        else
        {
            lerpT = 1;

            if (_type == ResultScreenItemType.Credits_Collected)
            {
                animateVideoCoinsCounter = false;
            }
            if (_type == ResultScreenItemType.Enemies_Killed || _type == ResultScreenItemType.Structures_Destroyed)
            {
                animateEnemiesAndBuildingsCounter = false;
            }

            d = to;
            setValue(_type, d);
            if (rso != null)
            {
                rso.value.text = "" + d;
            }
        }



        // The enemies counter passing 0.975 is where the buttons hidden by setLevelResult come
        // back, following the ShouldShow flags.
        if (lerpT > 0.975f)
        {
            if (_type == ResultScreenItemType.Enemies_Killed)
            {
                if (btn_continue != null)
                {
                    btn_continue.SetActive(continueBtnShouldShow);
                }

                if (btn_menu != null)
                {
                    btn_menu.SetActive(menuBtnShouldShow);
                }

                if (btn_retry != null)
                {
                    btn_retry.SetActive(retryBtnShouldShow);
                }

                if (btn_video != null)
                {
                    btn_video.SetActive(videoBtnShouldShow);
                }

                d = to;
                setValue(_type, d);
            }
        }


        return d;
    }

    /// <summary>
    /// True once any of the four buttons is active in the hierarchy; this starts the fade-in.
    /// </summary>
    bool areButtonsActive()
    {
        return btn_continue.activeInHierarchy || btn_menu.activeInHierarchy || btn_retry.activeInHierarchy || btn_video.activeInHierarchy;
    }

    void setButtonsAlpha(float alpha)
    {
        foreach (tk2dSlicedSprite sprite in buttonsSprited)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }
        foreach (tk2dTextMesh text in buttonsTexts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        }
    }

    /// <summary>
    /// Both keep videoBtnShouldShow in step with the button, so the later button reveal matches the
    /// last offer state.
    /// </summary>
    void hideVideoButton()
    {
        videoBtnShouldShow = false;
        btn_video.SetActive(false);
        btn_video_decor.SetActive(false);
    }

    void showVideoButton()
    {
        videoBtnShouldShow = true;
        btn_video.SetActive(true);
        btn_video_decor.SetActive(true);
    }

    /// <summary>
    /// Runs from Update when the highlighted reveal completes: rewardValue goes to
    /// X.i.normeraAddCredits, then X.saveData is called.
    /// </summary>
    void doubleTheCoins()
    {
        X.i.normeraAddCredits(rewardValue);

        if (X.isSoundOn())
        {
            // Plays the one-shot source's own assigned clip, not one of the clip fields.
            sound.PlayOneShot(sound.clip);
        }

        X.saveData();
    }

    /// <summary>
    /// Picks a random starting amplitude between the two bounds; a new shake replaces any that is
    /// still running.
    /// </summary>
    void startShake(float minIntensity, float maxIntensity)
    {
        maxShaking = UnityEngine.Random.Range(minIntensity, maxIntensity);
        shaking = true;
    }

    /// <summary>
    /// Holds one stat row's parts and animation state; Update reads parent, icon, bg, value and
    /// label while animating is set.
    /// </summary>
    public class ResultScreenObj
    {
        public GameObject parent;
        public tk2dSprite icon;
        public tk2dSprite icon2;
        public tk2dSlicedSprite bg;
        public tk2dTextMesh label;
        public tk2dTextMesh value;
        public bool animating;
        public bool finishedAnimating;
        public bool shaking;
        public float arrivingAcceleration;
        /// <summary>
        /// Order index assigned in Awake (0 to 2); -1 until it is set.
        /// </summary>
        public int idx = -1;
    }

    tk2dTextMesh val_creditsCollected;
    tk2dTextMesh val_enemiestKilled;
    tk2dTextMesh val_structuresDestroyed;

    tk2dTextMesh label_creditsCollected;
    tk2dTextMesh label_enemiestKilled;
    tk2dTextMesh label_structuresDestroyed;


    Vector2 currentBadgeDefaultDimensions;
    Vector2 currentBadgeShadowDefaultDimensions;

    ResultScreenDelegate theDelegate;

    public GameObject doubleCoinsEffectGO;

    private List<tk2dSlicedSprite> currentBadge;


    /// <summary>
    /// Which buttons to show once the enemies counter ends; set by setLevelResult and by the video
    /// show and hide methods.
    /// </summary>
    bool continueBtnShouldShow;
    bool menuBtnShouldShow;
    bool retryBtnShouldShow;
    bool videoBtnShouldShow;


    bool shaking;

    /// <summary>
    /// Camera offset applied this frame; Update subtracts it before applying the next one.
    /// </summary>
    float shakingX, shakingY;
    float maxShaking = 0;

    bool animateOverlayEffect = false;
    bool animationOverlayEffectRevealing = false;
    float overlayEffectAlpha = 0;
    float animVelocity = 0;

    ResultScreenLevelResultTYpe result;


    int credits, enemiesKilled, buildingsDestroyed;

    /// <summary>
    /// Each pair is the value now shown and the target the counter moves toward.
    /// </summary>
    int creditsToShow, creditsToShow2;
    int enemiesKilledToShow, enemiesKilledToShow2;
    int buildingsDestroyedToShow, buildingsDestroyedToShow2;
}
