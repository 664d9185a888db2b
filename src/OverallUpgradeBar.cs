/*
 * Drives one stat bar whose whole range is split into OVERALL_LEVELS segments, each the full bar
 * width, with a rank number naming the current segment. setCurrentValue sets a target width that
 * Update eases the full bar toward, and it records the segment index that the upgrade setters
 * reuse, so it should be called before them. The upgrade bar previews a gain in the good colour
 * or, through setReverseUpgradeValue, a loss in red drawn from the end of the full bar. When the
 * rank number changes, a circular effect plays over the rank icon, then the icon shakes and its
 * highlighted copy fades in and out.
 */
using UnityEngine;
using System.Collections;

public class OverallUpgradeBar : MonoBehaviour {

	tk2dSlicedSprite fullBar;
	tk2dSlicedSprite upgradeBar;

	tk2dTextMesh levelText;

	tk2dSprite rankIconHighlighted;
	tk2dSprite rankIcon;


	/// <summary>
	/// Segment count: a value equal to the maximum spans this many bar widths.
	/// </summary>
	public static int OVERALL_LEVELS = 15;

	float maxWidth;
	/// <summary>
	/// Segment index found by the last setCurrentValue; upgrade widths are offset by it.
	/// </summary>
	int overallLevel = 0;

	public OverallStatType type;

	tk2dCamera mainUICam;

	private float shakingX;
	private float shakingY;
	private float maxShaking;
	private bool shaking;

	private float shakeIntensity;
	private const float shakingSpeed = 4f;

	private bool animateProgressEffect = false;
	private bool animationProgressEffectRevealing = false;
	private float progressEfectAlpha = 0f;

	/// <summary>
	/// Upgrade bar depths: aboveZ while it shows a loss over the full bar, underZ otherwise.
	/// </summary>
	static float aboveZ = -0.04f;
	static float underZ = -0.02f;

	/// <summary>
	/// Sentinel meaning no rank has been shown yet, so the first rank set plays no animation.
	/// </summary>
	private int lastLevel = -9999;

	Color goodValue;
	Color badValue;

	bool isReverseValue;

	void Start () {
		if(fullBar==null){
			initBars ();
		}

		goodValue = new Color((float)0/255, (float)255/255, (float)55/255);
		badValue = new Color(1f,0,0);

		// The full bar starts at zero width and Update grows it toward the target from
		// setCurrentValue.
		fullBar.dimensions = new Vector2 (0f, fullBar.dimensions.y);
		upgradeBar.color = goodValue;

		mainUICam = GameObject.Find ("tk2dCamera_main").GetComponent<tk2dCamera> ();
	}

	/// <summary>
	/// Called lazily from each setter as well, since they can run before Start; children are
	/// matched by exact name, others are ignored, and the highlighted icon starts fully
	/// transparent.
	/// </summary>
	void initBars(){
		for (int i = 0, max = transform.childCount; i < max; i++) { 
			Transform c = transform.GetChild(i);
			if(c.name.Equals("bg")){
				maxWidth = c.GetComponent<tk2dSlicedSprite>().dimensions.x - 4f;
			}else if(c.name.Equals("full")){
				fullBar = c.GetComponent<tk2dSlicedSprite>();
			}else if(c.name.Equals("up")){
				upgradeBar = c.GetComponent<tk2dSlicedSprite>();
			}else if(c.name.Equals("text_rank")){
				levelText = c.GetComponent<tk2dTextMesh>();
			}else if(c.name.Equals("icon_rank_highlighted")){
				rankIconHighlighted = c.GetComponent<tk2dSprite>();
				rankIconHighlighted.color = new Color(rankIconHighlighted.color.r, rankIconHighlighted.color.g, rankIconHighlighted.color.b, 0f);
			}else if(c.name.Equals("icon_rank")){
				rankIcon = c.GetComponent<tk2dSprite>();
			}
		}
	}

	public void setLevel(int level){
		levelText.text = ""+level;
	}

	Vector3 fullBarToLerp = Vector3.zero;
	Vector3 upgradeBarToLerp = Vector3.zero;

	public void setCurrentValue(int value) {
		if(fullBar==null){
			initBars ();
		}
		// The Vector2 target becomes a Vector3 with z 0; only x and y matter to the easing in
		// Update.
		fullBarToLerp = new Vector2(getBarWidth (value, X.maxStatsSum[(int)type], maxWidth, false), fullBar.dimensions.y);
	}

	public void setUpgradeValue(int value) {
		if(fullBar==null){
			initBars ();
		}
		isReverseValue = false;
		upgradeBar.dimensions = new Vector2 (getBarWidth (value, X.maxStatsSum[(int)type], maxWidth, true), upgradeBar.dimensions.y);
	}

	
	public void setReverseUpgradeValue(int value) {
		
		if(fullBar==null){
			initBars ();
		}

		// A negative value gives a negative width, which getDividedWidthValue limits to the
		// current full bar target.
		float w = getBarWidth (value, X.maxStatsSum[(int)type], maxWidth, true);
        if (w < 0)
        {
            // Loss case: the bar starts where the full bar is heading, is drawn at aboveZ and
            // turns red, so it overlaps the part being lost.
            upgradeBar.transform.localPosition = new Vector3(fullBar.transform.localPosition.x + fullBarToLerp.x, upgradeBar.transform.localPosition.y, OverallUpgradeBar.aboveZ);
			upgradeBar.color = badValue;
			isReverseValue = true;
        }
        else
        {
			upgradeBar.transform.localPosition = new Vector3(fullBar.transform.localPosition.x, upgradeBar.transform.localPosition.y, OverallUpgradeBar.underZ);
			upgradeBar.color = goodValue;
			isReverseValue = false;
		}

		upgradeBar.dimensions = new Vector2 (w, upgradeBar.dimensions.y);
	}

	public void resetUpgradeValue() {
		if(fullBar==null){
			initBars ();
		}
		isReverseValue = false;

		// Matching the full bar's current width hides the upgrade portion.
		upgradeBar.dimensions = new Vector2 (fullBar.dimensions.x, upgradeBar.dimensions.y);
	}

	/// <summary>
	/// Example with maxWidth 100 and maxValue 300: value 50 gives 16.67, which getDividedWidthValue
	/// scales by 15 to 250.
	/// </summary>
	public float getBarWidth(float value, float maxValue, float maxWidth, bool upgradeBar)
    {
        return getDividedWidthValue((value / maxValue) * maxWidth, upgradeBar);
    }

	
	bool showDebug = false;

	void Update(){
        if (isReverseValue)
        {	
			upgradeBar.color = new Color(upgradeBar.color.r, upgradeBar.color.g, upgradeBar.color.b, ShopScript.PULSING_VALUE);
            
        }
        else
        {
			// A loss pulses at the raw pulsing alpha; a gain is drawn 0.5 more opaque.
			upgradeBar.color = new Color(upgradeBar.color.r, upgradeBar.color.g, upgradeBar.color.b, ShopScript.PULSING_VALUE+0.5f);
		}

		// Skipped until setCurrentValue sets a target; the factor deltaTime gives easing that
		// slows near the target.
		if (fullBarToLerp != Vector3.zero) 
        {
	        fullBar.dimensions = Vector2.Lerp(fullBar.dimensions, fullBarToLerp, Time.deltaTime * 1f);
		}

		if (shaking) {
			// Undo last frame's offset before applying a new random one, so the icons shake around
			// their place.
			rankIconHighlighted.transform.Translate(-shakingX, -shakingY, 0f);
			rankIcon.transform.Translate(-shakingX, -shakingY, 0f);

			// The shake range decays toward zero and shaking stops once it is at most 0.1.
			maxShaking = Mathf.Lerp(maxShaking, 0f, shakingSpeed * Time.deltaTime);
			shakingX = Random.Range(-maxShaking, maxShaking);
			shakingY = Random.Range(-maxShaking, maxShaking);

			rankIconHighlighted.transform.Translate(shakingX, shakingY, 0f);
			rankIcon.transform.Translate(shakingX, shakingY, 0f);

			if (maxShaking <= 0.1f) {
				shaking = false;
			}
		}

		if (animateProgressEffect) {
			if (animationProgressEffectRevealing) {
				progressEfectAlpha = Mathf.SmoothDamp(progressEfectAlpha, 1f, ref animVelocity ,  shakingSpeed * Time.deltaTime);
				if (progressEfectAlpha > 0.98f) {
                    progressEfectAlpha = 1f;
					// Once the highlight is nearly opaque it is held at 1 for 21 more frames, then
					// it fades by Lerp and snaps to 0 below 0.1.
					forceAlphaEffectCounter++;
                    if (forceAlphaEffectCounter>20) {
						animationProgressEffectRevealing = false;
						forceAlphaEffectCounter = 0;
					}
				}
			}else{
				progressEfectAlpha = Mathf.Lerp(progressEfectAlpha, 0f, 3f *  Time.deltaTime);
				if(progressEfectAlpha < 0.1f){
					animateProgressEffect = false;
					progressEfectAlpha = 0f;
				}
			}
			rankIconHighlighted.color = new Color(rankIconHighlighted.color.r, rankIconHighlighted.color.g, rankIconHighlighted.color.b, progressEfectAlpha);
		}
	}

	float animVelocity;
	int forceAlphaEffectCounter;

	float getDividedWidthValue(float barWidth, bool isUpgradeBar){
		float newBarWidth = barWidth * (float)OVERALL_LEVELS;
		float singleLevelBarWidth = maxWidth / OVERALL_LEVELS;
		if (isUpgradeBar) {
			// Upgrade case reuses overallLevel from the last current value; a gain reaching past
			// the current segment fills the whole bar.
			if (newBarWidth > maxWidth * (overallLevel + 1)) {
				newBarWidth = maxWidth;
			} else if (newBarWidth < 0) {
				// A loss is kept negative but no longer than the full bar target.
				if (Mathf.Abs (newBarWidth) > fullBarToLerp.x) {
					newBarWidth = -fullBarToLerp.x;
				} 
			} else {
				newBarWidth -= overallLevel * maxWidth;
			}
		} else {
            // Example: 250 with maxWidth 100 gives segment 2, width 50 in it, and rank 3.
            overallLevel = (int)(newBarWidth / maxWidth);
			newBarWidth -= overallLevel * maxWidth;

			// From the last segment on, the bar stays full and the rank is fixed at
			// OVERALL_LEVELS.
			if (overallLevel >= OVERALL_LEVELS) {
				newBarWidth = maxWidth;
				setLevel (OVERALL_LEVELS);
			} else {
				if (lastLevel == -9999) {
					lastLevel = overallLevel+1;
				}
				// A rank change starts the animation unless a shake is already running.
				if (lastLevel != (overallLevel+1)) {
					if (!shaking) {
						StartCoroutine(doStartLevelAnimation());
					}
				}
				setLevel (overallLevel+1);
				lastLevel = (overallLevel+1);
			}
			if (newBarWidth < 0) {
				newBarWidth = 0;
			}
		}
		if (showDebug) {
			if (type == OverallStatType.Weight) {
				Debug.Log ("barWidth: " + barWidth);
				Debug.Log ("newBarWidth: " + newBarWidth);
				Debug.Log ("maxWidth: " + maxWidth);
				Debug.Log ("fullBarToLerp.x: " + fullBarToLerp.x);
				Debug.Log ("maxWidth: " + maxWidth);
			}
		}
		return newBarWidth;
	}
	/// <summary>
	/// Waits, checking every 0.1 seconds, until the circle effect object goes inactive, then starts
	/// the highlight and shake.
	/// </summary>
	private IEnumerator doStartLevelAnimation(){
		GameObject circularEffect = createCircularEffect (rankIcon.gameObject.transform.position, new Vector3 (400f, 400f, 1f));
		while (circularEffect.activeInHierarchy) {
			yield return new WaitForSeconds (0.1f);
		}
		startLevelAnimation ();
	}
	
	private void startLevelAnimation(){
		animateProgressEffect = true;
		animationProgressEffectRevealing = true;
		startShake (3f, shakingSpeed);
		rankIconHighlighted.color = new Color(rankIconHighlighted.color.r, rankIconHighlighted.color.g, rankIconHighlighted.color.b, 0f);
		progressEfectAlpha = 0;
	}


	private void startShake(float minIntensity, float _shakeIntensity){
		// With the call from startLevelAnimation, the starting range is between 3 and 4.
		maxShaking = Random.Range (minIntensity, _shakeIntensity);
		shakeIntensity = _shakeIntensity;
		shaking = true;
	}

	GameObject createCircularEffect(Vector3 position, Vector3 theSize){
        
		// The effect gets the UI camera found in Start and the requested size.
		GameObject instance = Instantiate (Resources.Load ("prefabs/shop/expanding_circle_effect"), position, Quaternion.identity) as GameObject;
		HTExplosion_UI effect = instance.GetComponent<HTExplosion_UI> ();
		effect.mainCam = mainUICam;
		effect.size = theSize;
		return instance;
	}


}
