/*
 * Fills in and shows the limited-time offer panel. Awake writes the fixed localized labels.
 * PrepareOffer reads the stored "offerType" preference, picks one of four packs, sets the pack
 * title, credit amount, multiplier and store product id, then builds the buy label from that
 * product's price and shows the panel. Every frame the expiration label is copied from
 * hangarScript.instance.GetOfferExpiration, and BuyClicked passes the chosen product id to
 * IAPManager.i.purchaseOfferWithID.
 */
using UnityEngine;
using Velnotia.Notifications;

public class SpecialOffer : MonoBehaviour 
{
	public tk2dTextMesh _txtTitle;
	public tk2dTextMesh _txtPackTitle;

	public tk2dTextMesh _txtExpiration;
	public tk2dTextMesh _txtExpirationTime;

	public tk2dTextMesh _txtAllSkins;
	public tk2dTextMesh _txtCreditDoubler;
	public tk2dTextMesh _txtCredits;
	public tk2dTextMesh _txtBuy;

	public tk2dTextMesh _txtMultyValue;
	public tk2dTextMesh _txtValue;

	public tk2dSprite _sprCoins;

	/// <summary>
	/// This is only a default; PrepareOffer overwrites it from the stored preference each time it
	/// runs.
	/// </summary>
	public OFFER _offerType = OFFER.OFFICIER;
	private string _offerId = string.Empty;

	// Use this for initialization
	void Awake () 
	{
		LocalizeTexts();
	}

	void Start () 
	{

	}

	private void LocalizeTexts()
	{
		_txtTitle.text = 		LocalizationManager.i.GetText(LString.LIMITED_OFFER);
		_txtValue.text = 		LocalizationManager.i.GetText(LString.VALUE);
		_txtExpiration.text = 	LocalizationManager.i.GetText(LString.EXPIRATES_IN);
		_txtAllSkins.text = 	LocalizationManager.i.GetText(LString.ALL_SKINS);
		_txtCreditDoubler.text=	LocalizationManager.i.GetText(LString.COIN_DOUBLER);
			
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateExpiration();
	}

	private void UpdateExpiration()
	{
		// This runs every frame, so hangarScript.instance must already be assigned, which
		// hangarScript does in its Start.
		_txtExpirationTime.text = hangarScript.instance.GetOfferExpiration();
	}

	private string GetFormatedDuration()
	{
		return string.Empty;
	}

	public void PrepareOffer()
	{
		// Maps the stored value to a pack: 2 gives OFFICIER, 3 gives VETERAN and 4 gives
		// WING_COMMANDER. Any other value, including 0 and 1, falls back to RECRUITER.
		int x = PlayerPrefs.GetInt("offerType");
		
		OFFER _offer = OFFER.RECRUITER;
		if (x == 2)
			_offer = OFFER.OFFICIER;
		else if (x == 3)
			_offer = OFFER.VETERAN;
		else if (x == 4)
			_offer = OFFER.WING_COMMANDER;

		IAPManager.i.initialize();
		
		_offerId = string.Empty;
		
		_offerType = _offer;
		
		if (_offerType == OFFER.RECRUITER)
		{
			_txtPackTitle.text 		= LocalizationManager.i.GetText(LString.RECRUIT_PACK);
			
			_txtCredits.text	= "10 000\n" + LocalizationManager.i.GetText(LString.CREDITS);
			
			_txtMultyValue.text = "X2";
			
			_offerId = IAPManager.ID_SPECIAL_OFFER_RECRUITER;
		}
		else if (_offerType == OFFER.OFFICIER)
		{
			_txtPackTitle.text 		= LocalizationManager.i.GetText(LString.OFFICER_PACK);
			
			_txtCredits.text	= "27 000\n" + LocalizationManager.i.GetText(LString.CREDITS);
			
			_txtMultyValue.text = "X3";

			_offerId = IAPManager.ID_SPECIAL_OFFER_OFFICIER;
		}
		else if (_offerType == OFFER.VETERAN)
		{
			_txtPackTitle.text 		= LocalizationManager.i.GetText(LString.VETERAN_PACK);
			
			_txtCredits.text	= "70 000\n" + LocalizationManager.i.GetText(LString.CREDITS);
			
			_txtMultyValue.text = "X6";
			
			_offerId = IAPManager.ID_SPECIAL_OFFER_VETERAN;
		}
		else if (_offerType == OFFER.WING_COMMANDER)
		{
			_txtPackTitle.text 		= LocalizationManager.i.GetText(LString.WING_COMMANDER_PACK);
			
			_txtCredits.text	= "27 000\n" + LocalizationManager.i.GetText(LString.CREDITS);
			
			_txtMultyValue.text = "X3";
			
			_offerId = IAPManager.ID_SPECIAL_OFFER_WING_COMMANDER;
		}
		
		// This must come after the branches above, because the product is looked up by the
		// _offerId they set. The label is the BUY text, the localized price and the ISO currency
		// code, separated by spaces.
		_txtBuy.text = LocalizationManager.i.GetText(LString.BUY) + " " + IAPManager.i.products.WithID(_offerId).metadata.localizedPrice + " " + IAPManager.i.products.WithID(_offerId).metadata.isoCurrencyCode;
		this.gameObject.SetActive(true);
	}

	public void CloseOffer()
	{
		this.gameObject.SetActive(false);
	}

	public void BuyClicked()
	{
		Debug.Log("SPECIAL OFFER BUY CLICKED");
		// _offerId stays empty until PrepareOffer has run at least once.
		IAPManager.i.purchaseOfferWithID(_offerId);
	}
}
