/*
 * Drives the hangar scene: audio, the ship's specular fade, door particles, async scene loads and
 * the limited-time offer. Awake schedules an Android reminder, chooses or restores the current
 * offer in PlayerPrefs, then records the last-played time. Start publishes the static instance.
 * Offer state lives in the PlayerPrefs keys offerType and offerNShown and in split date fields;
 * SpecialOffer reads the expiration through GetOfferExpiration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Velnotia.Notifications;
using tk2dRuntime.TileMap;

public class hangarScript : MonoBehaviour{

	public GameObject doorParticles;
	public GameObject shipModel;
	public GameObject cam_obj;

	private float lightTime;
	private bool light;
	[HideInInspector] public menuMainScript menuScript;
	/// <summary>
	/// Static and filled in Awake. Index 0 plays one-shot clips and is muted by toggleSound; index
	/// 1 is paused and resumed as music. The object therefore needs at least two AudioSources.
	/// </summary>
	private static AudioSource[] audioSources;
	
	/// <summary>
	/// Assigned in Start, not Awake, so the Awake of other scripts cannot rely on it.
	/// </summary>
	public static hangarScript instance;
	
	public AudioClip clipShipAnimation;
	public AudioClip clipButtonClick;
	public AudioClip clipTabSwitch;
	public AudioClip clipTutorialPulse;

	// Upgrade sounds
	public AudioClip clipArmorLevel;
	public AudioClip clipArmorUpgrade;
	public AudioClip clipEngineUpgrade;
	public AudioClip clipShieldUpgrade;
	public AudioClip clipShieldLevel;
	public AudioClip clipWeaponBuy;
	public AudioClip clipWeaponLevel;
	public AudioClip clipWeaponUpgrade;
	public AudioClip clipWeaponUpgrade2;
	public AudioClip clipMagnetUpgrade;
	public AudioClip clipBuySkin;
	public AudioClip clipBuyDoubler;
	
	public List<MeshRenderer> armorMeshRends;
	public List<MeshRenderer> motorArmorMeshRends;
	public MeshRenderer uvCabin2MeshRend;
	public MeshRenderer uvMotorIMeshRend;
	public MeshRenderer uvMotorIIMeshRend;
	public MeshRenderer uvMotorIIIMeshRend;
	public List<MeshRenderer> uvSmallWing2MeshRends;
	public MeshRenderer wing2MeshRend;

	public SpecialOffer specialOffer;

	[HideInInspector]
	public DateTime offerExpiration;

	private DateTime lastPlayed;

	// Use this for initialization
	void Start ()
	{
		instance = this;
		InventoryItem.reloadEquipped();
	}

	void Awake()
	{
		// GenerateOffer must run before SaveLastPlayed, because its inactivity check reads the
		// previous last-played time that SaveLastPlayed overwrites.
		CreateOfferNotification ();
		GenerateOffer();
		SaveLastPlayed();
		doorParticles.SetActive(false);
		menuScript = cam_obj.GetComponent<menuMainScript>();
		audioSources = gameObject.GetComponents<AudioSource>();
		resumeMusic();
		X.i.RequestInterstitial();

	}

	public string GetOfferExpiration()
	{
		// Uses the span's hour, minute and second components, so whole days are dropped and the
		// values turn negative after expiry. With 1h 5m 3s left it shows 1, 5 and 3 with the
		// localized unit labels.
		TimeSpan remainingTime =  offerExpiration - DateTime.Now;
		return remainingTime.Hours + LocalizationManager.i.GetText(LString.H) + ": " + remainingTime.Minutes + LocalizationManager.i.GetText(LString.M) + ": " + remainingTime.Seconds + LocalizationManager.i.GetText(LString.S);
	}

	public bool IsOfferExpirated()
	{
		Debug.LogError("IsOfferExpirated() " + offerExpiration + "   -   " +  DateTime.Now);
		if (offerExpiration < DateTime.Now)
		{
			return true;
		}
		return false;
	}

	public void GenerateOffer()
	{
		int offerDuration = 1;
		// A stored offer is reloaded, and it is cleared once it passes its expiration so that a
		// new one can be chosen below.
		if (PlayerPrefs.GetInt("offerType") != 0)
		{
			offerExpiration = LoadOfferExpiration();
			if (IsOfferExpirated())
			{
				PlayerPrefs.SetInt("offerType", 0);
			}
		}
		if (PlayerPrefs.GetInt("offerType") == 0)
		{
			int offerType;
			// The checks run in order and pick at most one offer; each offer type is given only
			// once, tracked by its offerNShown flag. Example: at level 10 with offer 4 already
			// shown, offer 2 is picked if it has not been shown yet. At level 5 offer 4 is skipped
			// and offer 1 is tried.
			if (X.i.Level > 5 && X.i.Level < 14 && PlayerPrefs.GetInt("offer4Shown") == 0 && IsPlayerInactiveForDays(7.0)) 
			{
				offerType = 4;
				PlayerPrefs.SetInt("offer" + offerType + "Shown", 1);
				PlayerPrefs.SetInt("offerType", offerType);
				// Every offer expires offerDuration, one day, from now.
				offerExpiration = DateTime.Now.AddDays(offerDuration);
				SaveOfferExpiration();
			}
			else if (X.i.Level < 6 && PlayerPrefs.GetInt("offer1Shown") == 0)
			{
				offerType = 1;
				PlayerPrefs.SetInt("offer" + offerType + "Shown", 1);
				PlayerPrefs.SetInt("offerType", offerType);
				offerExpiration = DateTime.Now.AddDays(offerDuration);
				SaveOfferExpiration();
			}
			else if (X.i.Level < 15 && PlayerPrefs.GetInt("offer2Shown") == 0)
			{
				offerType = 2;
				PlayerPrefs.SetInt("offer" + offerType + "Shown", 1);
				PlayerPrefs.SetInt("offerType", offerType);
				offerExpiration = DateTime.Now.AddDays(offerDuration);
				SaveOfferExpiration();
			}
			else if (X.i.Level >= 15 && PlayerPrefs.GetInt("offer3Shown") == 0)
			{
				offerType = 3;
				PlayerPrefs.SetInt("offer" + offerType + "Shown", 1);
				PlayerPrefs.SetInt("offerType", offerType);
				offerExpiration = DateTime.Now.AddDays(offerDuration);
				SaveOfferExpiration();
			}
		}
	}

	private bool IsPlayerInactiveForDays(double dayCount)
	{
		// With no stored last-played date, LoadDateTime returns now, so a first run never counts
		// as inactive.
		if(LoadDateTime("lastPlayed").AddDays(dayCount) < DateTime.Now)
		{
			Debug.Log("hnujne");
			return true;
		}
		Debug.Log("hnujne");
		return false;
	}

	private void SaveOfferExpiration()
	{
		SaveDateTime("offerExpiration", offerExpiration);
	}

	private DateTime LoadOfferExpiration()
	{
		return LoadDateTime("offerExpiration");
	}

	private void SaveLastPlayed()
	{
		SaveDateTime("lastPlayed", DateTime.Now);
	}



	private void SaveDateTime(string name, DateTime dateTime)
	{
		// Saved as six ints in local time; fractions of a second are dropped.
		PlayerPrefs.SetInt(name + ".Year", dateTime.Year);
		PlayerPrefs.SetInt(name + ".Month", dateTime.Month);
		PlayerPrefs.SetInt(name + ".Day", dateTime.Day);
		PlayerPrefs.SetInt(name + ".Hour", dateTime.Hour);
		PlayerPrefs.SetInt(name + ".Minute", dateTime.Minute);
		PlayerPrefs.SetInt(name + ".Second", dateTime.Second);
	}

	private DateTime LoadDateTime(string name)
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so a zero year means nothing was saved,
		// and the current time is returned.
		if (PlayerPrefs.GetInt(name + ".Year") == 0)
		{
			return DateTime.Now;
		}
		DateTime dateTime = new DateTime(PlayerPrefs.GetInt(name + ".Year"),
		                                PlayerPrefs.GetInt(name + ".Month"),
		                                PlayerPrefs.GetInt(name + ".Day"),
		                                PlayerPrefs.GetInt(name + ".Hour"),
		                                PlayerPrefs.GetInt(name + ".Minute"),
		                                PlayerPrefs.GetInt(name + ".Second"));
		return dateTime;
	}

	public static void playSound(AudioClip clip, float vol) {
		// This uses the static array, so the Awake of a hangarScript must have run first.
		if (X.isSoundOn())
		{
			audioSources[0].PlayOneShot(clip, vol);
		}
	}

	public void toggleSound(bool on) {
		if (audioSources != null && audioSources[0] != null) {
			audioSources[0].mute = !on;
		}
	}

	public void pauseMusic() {
		if (audioSources != null && audioSources[1] != null) {
			audioSources[1].Pause();
		}
	}

	public void resumeMusic() {
		if (X.isMusicOn() && audioSources != null && audioSources[1] != null) {
			audioSources[1].Play();
		}
	}

	public void playHangarOpeningSound(){
	}

	public void playShipAnimSound() {
		GoogleAnalyticsTracking.i.trackHangar();
		X.playSound(clipShipAnimation, 1f);
	}

	// Update is called once per frame
	void Update ()
	{
		X.i.showInterstitialAdIfNeed();
		if (light == true){
			lightTime += Time.deltaTime;
			// Fades from black to 0.56 grey over 1.5 seconds: at 0.75 seconds a is 0.28, and Lerp
			// holds it at 0.56 after that.
			float a = Mathf.Lerp(0.0f, 0.56f, lightTime/1.5f);
			Color newColor = new Color(a, a, a);
			changeSpecularShaderColor(shipModel, newColor);
		}
	}

	public static void changeSpecularShaderColor(GameObject obj, Color newColor){
		// Recurses through all descendants and recolors only renderers that have exactly one or
		// two materials; the rest are skipped.
		foreach (Transform child in obj.transform){

			if (child.GetComponent<Renderer>()){
				if (child.GetComponent<Renderer>().materials.Length == 1){
					child.GetComponent<Renderer>().material.SetColor("_Color", newColor);
				} else if (child.GetComponent<Renderer>().materials.Length == 2){
					child.GetComponent<Renderer>().materials[0].SetColor("_Color", newColor);
					child.GetComponent<Renderer>().materials[1].SetColor("_Color", newColor); 
				}
			}

			if (child.childCount > 0){
				changeSpecularShaderColor(child.gameObject, newColor);
			}
		}
	}

	public void openDoor(){
		doorParticles.SetActive(true);
	}

	public void resetDoorParticles(){
		doorParticles.SetActive(false);
	}

	public void shake(float _intensity){
	}

	public void startLight(){
	}

	public void startUI(){
	}

	public void loadScene(string scene) {
		// Starts the coroutine by its string name, which must match loadAsyncScene exactly.
		StartCoroutine("loadAsyncScene", scene);
	}

	IEnumerator loadAsyncScene(string scene) {
		// Yields once per frame until loading completes.
		AsyncOperation async = Application.LoadLevelAsync(scene);
		while(!async.isDone) {
			yield return null;
		}
	}

	public void CreateOffer()
	{
		specialOffer.PrepareOffer();
	}

	private void CreateOfferNotification()
	{
		int id = 999;
		// The fixed id is cancelled first, then scheduled again only if the conditions below hold.
		AndroidNotifications.cancelNotification (id);
		// Requires at least five stored fails, X.i.Level between 5 and 16 inclusive, and offer 4
		// not yet shown.
		if (PlayerPrefs.GetInt ("failCount") >= 5 && X.i.Level >= 5 && X.i.Level <= 16 && PlayerPrefs.GetInt("offer4Shown") == 0 ) 
		{
			string notificationTitle = "Don´t Miss The Chance";
			string notificationContent = "Special Wing Commander Pack Available Now!";
			// The notification fires six days and 23 hours after scheduling.
			TimeSpan delayTime = new TimeSpan (6, 23, 00, 00); //  (days, hours, minutes, seconds)
			NotificationBuilder builder = new NotificationBuilder (id, notificationTitle, notificationContent);
			builder.setTicker ("Special Pack Available Now!")
				.setAlertOnlyOnce (true)
					.setDelay (delayTime)
					.setSound ("silencio")
					.setSmallIcon ("notification_icon")
					.setAutoCancel (true);
				
			AndroidNotifications.scheduleNotification (builder.build ());
		}
	}

	private void DeleteNotification()
	{
		AndroidNotifications.cancelNotification (999);
	}

	public void CreateCreditParticles()
	{
		Debug.Log("PAAAARTICLES 2");
		GameObject.Find("UI_Shop(Clone)/btn_credit_purchase_parent/parent/ButtonGraphic/particles").GetComponent<ParticleSystem>().Play();
	}
}
