/*
 * Runs the hangar shop screen. It builds sorted item lists per tab from the global inventory,
 * previews how the selected item would change damage, speed and armor, and outlines, swaps and
 * animates the matching 3D ship parts. Awake registers this object as the delegate of every
 * inventory item, so buying or upgrading calls back into itemUpgraded or itemProgressUpgraded. An
 * upgrade waits 0.8 seconds, then plays a ship clip that checkForAnimationEnd polls.
 * animationFinished then reverses the clip or completes the swap and reselects the item. Update
 * drives outline pulsing, stat text pulsing, ship shaking and the first-scroll hint each frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Implements the toggle-button, text-window and upgrade delegate interfaces, so tab buttons,
/// tutorial windows and inventory items can all call back into this one object.
/// </summary>
public class ShopScript : MonoBehaviour, CustomToggleButtonDelegate, TextWindow.TextWindowDelegate, UpgradeDelegate
{
		/// <summary>
		/// Show sets this to showing and Hide sets it to hiding; it starts as showing, the first
		/// member.
		/// </summary>
		private enum Revealing
		{
			showing,
			hiding,
			idle
		}

	/// <summary>
	/// Upper bound for the PingPong that writes PULSING_VALUE in Update, so that value runs 0 to
	/// 0.8 and back every 1.6 seconds.
	/// </summary>
	public static float PULSING_PING_PING_MAX = 0.8f;
	public static float PULSING_PING_PING_OUTLINE_OBJ_MAX_DEF = 0.2f;
	/// <summary>
	/// PULSING_OUTLINE_OBJ_VALUE is PingPong(Time.time / 4, this), so with 0.2 it climbs from 0 to
	/// 0.2 over 0.8 seconds and falls back over the next 0.8.
	/// </summary>
	public static float PULSING_PING_PING_OUTLINE_OBJ_MAX = 0.2f;
	/// <summary>
	/// Public static pulse phases written by Update only while no max pulse is showing; the outline
	/// alpha Update uses is PULSING_OUTLINE_OBJ_VALUE + 0.1, so 0.1 to 0.3.
	/// </summary>
	public static float PULSING_VALUE = 0f;
	public static float PULSING_OUTLINE_OBJ_VALUE = 0f;
	private const float shakingSpeed = 4f;
		/// <summary>
		/// Inline color tags that setCurrentValue puts in front of text parts; the transparent tag
		/// keeps its part laid out but invisible, so two overlaid text meshes line up.
		/// </summary>
		private const string greenValueFormat = "^C00FF00FF";
		private const string redValueFormat = "^CFF0000FF";
		private const string transparentValueFormat = "^C00000000";
		private menuMainScript mainMenuScript;
		/// <summary>
		/// Screen size relative to a 720 by 1280 layout, computed in Awake.
		/// </summary>
		private float ratioW = 0f;
		private float ratioH = 0f;
		private bool initialized;
		/// <summary>
		/// Static last-selected list item; selectItem compares against it to spot a reselect, and
		/// animationFinished reselects it to refresh the view after each animation stage.
		/// </summary>
		public static ShopListItem selectedItem;
		public GameObject overallValuesGO;
		public GameObject damageUpgrade;
		public GameObject armorUpgrade;
		public GameObject speedUpgrade;
		/// <summary>
		/// One sparkle system handed to the selected list item, and two disassembly systems, index
		/// 0 placed at a model's sparklesL child and index 1 at sparklesR.
		/// </summary>
		private GameObject sparkleParticlesGO;
		private ParticleSystem sparkleParticles;
		private GameObject[] disassembleSparkleParticlesGO;
		private ParticleSystem[] disassembleSparkleParticles;
		public float alphaForShadows = 0f;
		private tk2dSprite[] swipeMenuShadows;
		/// <summary>
		/// The ship node whose direct children are all the changeable part models; it also carries
		/// the Animation that plays weapons_leaving and armor_arriving.
		/// </summary>
		private GameObject shipParentObject;
		private Animation modelsAnimation;
		/// <summary>
		/// Model handed to the upgrade coroutine as the part to take off; selectItem sets it to
		/// null when the selected level's model is hidden, which makes changeWeaponModel play only
		/// the arrival.
		/// </summary>
		private GameObject currentModel;
		private GameObject[] currentModels;
		/// <summary>
		/// Weapon and engine models are reparented under leavingAnimationParent so weapons_leaving
		/// moves them; the armor one is the scene node named arriving_animation_parent and serves
		/// armor_arriving.
		/// </summary>
		private GameObject leavingAnimationParent;
		private GameObject leavingArmorAnimationParent;
		/// <summary>
		/// Local positions of the two animation parents as found in Awake.
		/// </summary>
		private Vector3 leavingAnimationDefPosition;
		private Vector3 leavingArmorAnimationParentDefPosition;
		public GameObject coinsParentObject;
		public GameObject offerButton;
	public tk2dTextMesh tabVesselText;
	public tk2dTextMesh tabShieldsText;
	public tk2dTextMesh tabWeaponsText;
	public tk2dTextMesh tabModsText;
	public tk2dTextMesh offerExpirationText;
		public tk2dTextMesh specialOfferText;
		public tk2dUIItem tabBtnVessel;
		public tk2dUIItem tabBtnShields;
		public tk2dUIItem tabBtnWeapons;
		public tk2dUIItem tabBtnMods;
		public tk2dTextMesh backButtonText;
		public List<ShopListItem> shopListItems;
		/// <summary>
		/// Current reveal state; see Show and Hide.
		/// </summary>
		private ShopScript.Revealing revealing;
		/// <summary>
		/// Amount the screen is shorter than X.i.BASE_HEIGHT in layout units; Awake shifts menus by
		/// it and changeContent shrinks the scrollbar by it.
		/// </summary>
		private float yOffset = 0f;
        private GameObject shopContentScrollArea;
        private bool checkEndOfTutorial1 = false;

		/// <summary>
		/// While true, Update pulses tutorial2AnimSprite toward green and holds back the
		/// first-scroll hint.
		/// </summary>
		private bool showTutorial2AreaAnim;
		/// <summary>
		/// Sprite that the tutorial 2 pulse recolors; its starting color is kept in
		/// tutorial2AnimSpriteColor.
		/// </summary>
		public tk2dSlicedSprite tutorial2AnimSprite;
		private Color tutorial2AnimSpriteColor;

		/// <summary>
		/// Set when the tutorial 3 window opens and cleared when that window reports it closed.
		/// </summary>
		private bool showTutorial3Engines;

		/// <summary>
		/// -9999 marks that the scrollbar's original geometry has not been read yet; changeContent
		/// reads these five values once so each tab switch applies yOffset to the originals instead
		/// of stacking offsets.
		/// </summary>
		private float sbTransformPosY = -9999;
        private float sbBgH;
		private float sbBcH;
		private float sbTsp;
		private float sbBl;
		private float saTpY;

		/// <summary>
		/// Maps each model parent prefix to the ship children whose names contain it; filled by
		/// loadModels and used by itemUpgraded to find the next-level model.
		/// </summary>
		private Dictionary<string,GameObject[]> shipChangeableModels;

		
		/// <summary>
		/// Name of the visible tab container, one of "Content_0" to "Content_3"; selectItem uses it
		/// to refresh only that tab's list items.
		/// </summary>
		public static string currentContainer;

		private tk2dUIScrollableArea scrollArea;

		/// <summary>
		/// Set by itemProgressUpgraded: Update then raises the outline alpha toward 1 while
		/// showingMaxPulseRising is true, then eases it back to the normal pulse and clears both.
		/// </summary>
		private bool showingMaxPulse = false;
		private bool showingMaxPulseRising = true;

		/// <summary>
		/// Counts green peaks of the tutorial 2 pulse; colorCounterTmp makes each peak count and
		/// sound only once.
		/// </summary>
		private int tut2ColorCounter = 0;
		private bool colorCounterTmp = false;

		/// <summary>
		/// State of the automatic first scroll: start time, a direction-reversal counter and the
		/// previous scroll value, used by Update to detect reversals.
		/// </summary>
		private float firstScrollTime = 0f;
		private bool startFirstScroll = false;
		private int firstScrollCounter = 0;
		private float lastFirtScrollValue = 0f;
		private bool firstScrollDown = false;
		private bool firstScrollUp = false;

		private bool animating = false;
		/// <summary>
		/// True during the 0.8 second wait before an upgrade animation, so animationIsPlaying
		/// already reports busy before any clip starts.
		/// </summary>
		private bool animationDelayRunning;

		/// <summary>
		/// When set, Update pulses the alpha of the matching "up" stat text; setCurrentValue sets
		/// them and resetToCurrentValue clears them.
		/// </summary>
		private bool pulseDamage;
		private bool pulseSpeed;
		private bool pulseArmor;
		public tk2dTextMesh damageUpText;
		public tk2dTextMesh speedUpText;
		public tk2dTextMesh armorUpText;

		/// <summary>
		/// Called by the tutorial 3 window when it closes, because Start registered this object as
		/// its delegate.
		/// </summary>
		void TextWindow.TextWindowDelegate.windowClosed()
		{
		if (showTutorial3Engines)
				{
					showTutorial3Engines = false;
				}
		}

		/// <summary>
		/// Only the four tab buttons switch content; their third optional data holds the container
		/// name that Awake set, such as "Content_1" for weapons.
		/// </summary>
		void CustomToggleButtonDelegate.customToggleButtonDidTurnedOn(object data)
		{
				if (data == tabBtnVessel || data == tabBtnWeapons || data == tabBtnShields || data == tabBtnMods) {
						changeContent ((string)((tk2dUIItem)data).getOptionalData3 ());
				}
		}

		private GameObject lastSelectedModel;
		private GameObject[] lastSelectedModels;
		/// <summary>
		/// Model currently switched to outline-only preview for an unpurchased item, with its item;
		/// enableDisableParentAndLeaveOutline with false clears both.
		/// </summary>
		private GameObject lastParentLeaveOutline;
		private InventoryItem lastParentLeaveOutlineInvItem;

		/// <summary>
		/// Offset applied to the ship in the last shaking frame, undone at the start of the next so
		/// the random jitter does not drift.
		/// </summary>
		private float shakingX;
		private float shakingY;
		private float shakingZ;
		private float maxShaking;
		private bool shaking;
		private float shakeIntensity;
		private static Dictionary<string,int> kv;

		/// <summary>
		/// Finds the model for the next visual level by name, prefix plus level plus one: with
		/// prefix "wings_armor_" and visual level 2 it looks for "wings_armor_3".
		/// tmpNextWeaponModel stays null when the item has no prefix or no such model exists.
		/// </summary>
		void UpgradeDelegate.itemUpgraded(InventoryItem item, bool playSound)
		{
			int tmpCurrentVisualLevel = item.getCurrentVisualLevel();
			GameObject[] tmpShipModels = null;
			GameObject tmpNextWeaponModel = null;
			if((item.getModelParentPrefix() != null) && shipChangeableModels.TryGetValue(item.getModelParentPrefix(),out tmpShipModels))
			{
				foreach(GameObject tmpModel in tmpShipModels)
				{
					if(tmpModel.name.Equals(item.getModelParentPrefix() + string.Empty +(tmpCurrentVisualLevel + 1)))
					{
						tmpNextWeaponModel = tmpModel;
						break;
					}
				}
			}
			// Raised before the coroutine starts so animationIsPlaying reports busy at once;
			// currentModel is passed by value now, so a later selection change does not alter
			// which model leaves.
			animationDelayRunning = true;
			StartCoroutine(doItemUpgradedWithDelay(item,currentModel,tmpNextWeaponModel));
			if(playSound)
			{
				item.getShopListItemParentObject().playUpgradeSound(item);
			}
		}

		/// <summary>
		/// Picks the upgrade sound by item type; for any type not listed the clip stays null. It
		/// then starts the max outline pulse that Update plays.
		/// </summary>
		void UpgradeDelegate.itemProgressUpgraded(InventoryItem item)
		{
			AudioClip tmpAudioCLip = null;
			switch(item.getType())
			{
				case X.InventoryItemType.Armor:
					tmpAudioCLip = hangarScript.instance.clipArmorUpgrade;
					break;
				case X.InventoryItemType.Engine:
					tmpAudioCLip = hangarScript.instance.clipEngineUpgrade;
					break;
				case X.InventoryItemType.Shield:
					tmpAudioCLip = hangarScript.instance.clipShieldUpgrade;
					break;
				case X.InventoryItemType.Mods:
					tmpAudioCLip = hangarScript.instance.clipMagnetUpgrade;
					break;
				case X.InventoryItemType.WeaponPrimary:
				case X.InventoryItemType.WeaponSecondary:
					tmpAudioCLip = hangarScript.instance.clipWeaponUpgrade;
					break;
			}

			X.playSound(tmpAudioCLip,1);

			showingMaxPulse = true;
			showingMaxPulseRising = true;
		}

		/// <summary>
		/// Runs after Awake, so the ship models and lists already exist. It creates the particle
		/// systems, opens the one-time tutorials and localizes the stat labels.
		/// </summary>
		private void Start()
		{
            CheckSpecialOffer();

			// The sparkle system starts at z -100; the two disassembly systems wait far off screen
			// until changeWeaponModel or animationFinished moves them to a model's sparkle
			// markers.
			sparkleParticlesGO = Instantiate(Resources.Load("prefabs/shop/sparkles_particles"),new Vector3(0,0,-100),Quaternion.identity) as GameObject;
			sparkleParticlesGO.SetActive(true);
			sparkleParticles = sparkleParticlesGO.GetComponent<ParticleSystem>();
			disassembleSparkleParticlesGO = new GameObject[2];
			disassembleSparkleParticles = new ParticleSystem[2];
			for(int i = 0; i < 2; i++)
			{
				disassembleSparkleParticlesGO[i] = Instantiate(Resources.Load("prefabs/shop/disassemble_particles"),new Vector3(-5000,5000,-5000),Quaternion.identity) as GameObject;
				disassembleSparkleParticlesGO[i].SetActive(true);
				// Tilts each disassembly system to 317 degrees around X and keeps its Y and Z
				// rotation.
				disassembleSparkleParticlesGO[i].transform.localEulerAngles = new Vector3(317,disassembleSparkleParticlesGO[i].transform.localEulerAngles.y,disassembleSparkleParticlesGO[i].transform.localEulerAngles.z);
				disassembleSparkleParticles[i] = disassembleSparkleParticlesGO[i].GetComponent<ParticleSystem>();
			}

			// Tutorial 2 shows only on level 1 when not yet completed, and its flag is set as soon
			// as it is shown, so it appears once.
			if(X.i.tutorial_2_completed == false && X.i.Level == 1)
			{
				showSimpleTextWindow(LocalizationManager.i.GetText(LString.TUTORIAL_SHOP_2_1),LocalizationManager.i.GetText(LString.CONTINUE));
				showTutorial2AreaAnim = true;
				playSoundDelayed(hangarScript.instance.clipTutorialPulse,0f);
				// Base color captured before Update starts lerping the sprite toward green.
				tutorial2AnimSpriteColor = tutorial2AnimSprite.color;
				X.i.tutorial_2_completed = true;
			}

			// Tutorial 3 shows only on level 2; the window's delegate is this object so
			// windowClosed can clear showTutorial3Engines.
			if(X.i.tutorial_3_completed == false && X.i.Level == 2)
			{
				showTutorial3Engines = true;
				X.i.tutorial_3_completed = true;
				TextWindow tmpWindow = showSimpleTextWindow(LocalizationManager.i.GetText(LString.TUTORIAL_SHOP_3_1),LocalizationManager.i.GetText(LString.CONTINUE));
				tmpWindow.setDelegate(this);
			}

			damageUpgrade.transform.FindChild("label").GetComponent<tk2dTextMesh>().text = LocalizationManager.i.GetText(LString.DAMAGE);
			speedUpgrade.transform.FindChild("label").GetComponent<tk2dTextMesh>().text = LocalizationManager.i.GetText(LString.SPEED);
			armorUpgrade.transform.FindChild("label").GetComponent<tk2dTextMesh>().text = LocalizationManager.i.GetText(LString.DEFENSE);
		}

        /// <summary>
        /// A nonzero "offerType" in PlayerPrefs means an offer exists. It shows the offer button
        /// while the offer has not expired; an expired offer resets the key to 0 and hides the
        /// button.
        /// </summary>
        private void CheckSpecialOffer()
        {
            if (PlayerPrefs.GetInt("offerType") != 0 && !hangarScript.instance.IsOfferExpirated())
            {
                offerButton.SetActive(true);
            }
            else
            {
                if (PlayerPrefs.GetInt("offerType") != 0)
                    PlayerPrefs.SetInt("offerType", 0);

                offerButton.SetActive(false);
            }          
        }

		/// <summary>
		/// Order matters here: the ship node must be found before loadModels reads its children,
		/// ScrollContent data is reset before the four lists are built, and the tab buttons get
		/// their container names before changeContent is first called.
		/// </summary>
		private void Awake()
		{
			shopListItems = new List<ShopListItem>();
			shopListItems.Clear();
			ratioW = ((float)Screen.width) / 720f;
			ratioH = ((float)Screen.height) / 1280f;
			initData ();

			// Example with assumed numbers: if BASE_HEIGHT were 1280 and Screen.height / ratioW
			// came to 1152, yOffset would be 128 and the shop menu would move down 128 units.
			yOffset = X.i.BASE_HEIGHT - ((float)Screen.height / X.i.ratioW);

			GameObject.Find("shop_menu_parent").transform.Translate(0,-yOffset,0);

			// The credit-purchase button moves by the same offset less 10 units.
			GameObject.Find("btn_credit_purchase_parent").transform.FindChild("parent").transform.Translate(0,-yOffset + 10,0);

			// findChildrenRecursive searches the whole hangar model tree, and when a name occurs
			// more than once the last match in depth-first order wins.
			findChildrenRecursive(GameObject.Find("hangarModel_new_anim"),"raketa",ref shipParentObject);
			findChildrenRecursive(GameObject.Find("hangarModel_new_anim"),"leaving_animation_parent",ref leavingAnimationParent);
			findChildrenRecursive(GameObject.Find("hangarModel_new_anim"),"arriving_animation_parent",ref leavingArmorAnimationParent);
			// Default local positions of the two animation parents.
			leavingAnimationDefPosition = leavingAnimationParent.transform.localPosition;
			leavingArmorAnimationParentDefPosition = leavingArmorAnimationParent.transform.localPosition;

			modelsAnimation = shipParentObject.GetComponent<Animation>();
			// Every inventory item gets this object as its upgrade delegate, so its upgrades call
			// back into itemUpgraded and itemProgressUpgraded.
			foreach(InventoryItem[] tmpAllInvItems in X.i.inventoryItems)
			{
				for(int i = 0; i < tmpAllInvItems.Length; i++)
				{
					tmpAllInvItems[i].setDelegate(this);
				}
			}
			loadModels();
			
			shopContentScrollArea = GameObject.Find("shop_content_scroll_area");
			ScrollContent.resetData();

			// First pass: the highest shop order per category prefix. Example: items of
			// "Content_1" with orders 0, 2 and 1 give a maximum of 2.
			Dictionary<string,int> shopCategoriePrefixToMaxOrder = new Dictionary<string, int>();
			foreach(InventoryItem[] tmpArray in X.i.inventoryItems)
			{
				for(int i = 0; i < tmpArray.Length; i++)
				{
					
					int tempValue = 0;
					bool found =  shopCategoriePrefixToMaxOrder.TryGetValue(tmpArray[i].getShopCategoryPrefix(),out tempValue);
					if(found)
					{
						if(tmpArray[i].getShopOrder() > tempValue)
						{
							shopCategoriePrefixToMaxOrder[tmpArray[i].getShopCategoryPrefix()] = tmpArray[i].getShopOrder();
						}
					}
					else
					{
						shopCategoriePrefixToMaxOrder.Add(tmpArray[i].getShopCategoryPrefix(),tmpArray[i].getShopOrder());
					}
				}
			}

			// Second pass: for each order from 0 up to the maximum, it scans every item, so each
			// list comes out sorted by shop order. Equal orders keep inventory order, and negative
			// orders never enter a list.
			Dictionary<string,List<InventoryItem>> tmpItems = new Dictionary<string, List<InventoryItem>>();
			foreach(string key in shopCategoriePrefixToMaxOrder.Keys)
			{
				int tmpMaxI = shopCategoriePrefixToMaxOrder[key] + 1;
				List<InventoryItem> tmpList = new List<InventoryItem>();
				for(int i = 0; i < tmpMaxI; i++)
				{
					foreach(InventoryItem[] tmpArray in X.i.inventoryItems)
					{
						for(int j = 0; j < tmpArray.Length; j++)
						{
							if((tmpArray[j].getShopCategoryPrefix().Equals(key)) && (tmpArray[j].getShopOrder() == i))
							{
								tmpList.Add(tmpArray[j]);
							}
						}
					}
				}
				tmpItems.Add(key,tmpList);
			}

			// All four category keys must exist in tmpItems, or the indexer throws
			// KeyNotFoundException; the lists are handed to ScrollContent in the order 1, 0, 2, 3.
			shopContentScrollArea.GetComponent<ScrollContent>().initData (tmpItems["Content_1"].ToArray(),this,"Content_1");
			shopContentScrollArea.GetComponent<ScrollContent>().initData (tmpItems["Content_0"].ToArray(),this,"Content_0");
			shopContentScrollArea.GetComponent<ScrollContent>().initData (tmpItems["Content_2"].ToArray(),this,"Content_2");
			shopContentScrollArea.GetComponent<ScrollContent>().initData (tmpItems["Content_3"].ToArray(),this,"Content_3");

		createCoinsGO(coinsParentObject.transform.FindChild("parent").gameObject,true);
		
		tabVesselText.text = LocalizationManager.i.GetText(LString.VESSEL);
		tabShieldsText.text = LocalizationManager.i.GetText(LString.SHIELDS);
		tabWeaponsText.text = LocalizationManager.i.GetText(LString.WEAPONS);
		tabModsText.text = LocalizationManager.i.GetText(LString.MODS);
		backButtonText.text = LocalizationManager.i.GetText(LString.BACK);
        specialOfferText.text = LocalizationManager.i.GetText(LString.SPECIAL_OFFER);
		
		// Each tab stores its item type and its container name; Vessel maps to Content_0, Weapons
		// to Content_1, Shields to Content_2 and Mods to Content_3.
		tabBtnVessel.setOptionalData(X.InventoryItemType.Armor);
		tabBtnVessel.setOptionalData3("Content_0");
		tabBtnWeapons.setOptionalData(X.InventoryItemType.WeaponPrimary);
		tabBtnWeapons.setOptionalData3("Content_1");
		tabBtnShields.setOptionalData(X.InventoryItemType.Shield);
		tabBtnShields.setOptionalData3("Content_2");
		tabBtnMods.setOptionalData(X.InventoryItemType.Mods);
		tabBtnMods.setOptionalData3("Content_3");
		
		tabBtnVessel.gameObject.GetComponent<CustomToggleButton>().theDelegate = this;
		tabBtnWeapons.gameObject.GetComponent<CustomToggleButton>().theDelegate = this;
		tabBtnShields.gameObject.GetComponent<CustomToggleButton>().theDelegate = this;
		tabBtnMods.gameObject.GetComponent<CustomToggleButton>().theDelegate = this;
		// The shop opens on the weapons tab.
		changeContent((string)tabBtnWeapons.getOptionalData3());
		}

		/// <summary>
		/// Places a CreditsText instance one unit in front of the ButtonGraphic child. Its height
		/// comes from the estimated bounds of a fixed sample string. Centered raises it by half
		/// that height; otherwise it also drops by half the sliced button's height. Local position
		/// is set after parenting because the instantiation position is in world space.
		/// </summary>
		public static void createCoinsGO(GameObject parent, bool centered)
		{
			GameObject tmpButtonGraphic =  parent.transform.FindChild("ButtonGraphic").gameObject;

			GameObject tmpCurrenciesObject = Instantiate(Resources.Load("prefabs/ui/CreditsText"),new Vector3(tmpButtonGraphic.transform.localPosition.x,tmpButtonGraphic.transform.localPosition.y,tmpButtonGraphic.transform.localPosition.z - 1),Quaternion.identity) as GameObject;
			Bounds tmpBounds = tmpCurrenciesObject.GetComponent<tk2dTextMesh>().GetEstimatedMeshBoundsForString("| 0000");
			tmpCurrenciesObject.transform.parent = parent.transform;
			if(centered)
			{
				tmpCurrenciesObject.transform.localPosition = new Vector3(tmpButtonGraphic.transform.localPosition.x,tmpButtonGraphic.transform.localPosition.y + tmpBounds.size.y * 0.5f,tmpButtonGraphic.transform.localPosition.z - 1);
			}
			else
			{
				tmpCurrenciesObject.transform.localPosition = new Vector3(tmpButtonGraphic.transform.localPosition.x,tmpButtonGraphic.transform.localPosition.y + tmpBounds.size.y * 0.5f - tmpButtonGraphic.GetComponent<tk2dSlicedSprite>().dimensions.y/2,tmpButtonGraphic.transform.localPosition.z - 1);
			}
		}

		/// <summary>
		/// Opens a TextWindow at screen center converted by X.i.ratioW and at z -500, well in
		/// front; the component sits on the ScrollableArea_Vertical child and is returned so
		/// callers can set a delegate.
		/// </summary>
		public TextWindow showSimpleTextWindow(string txt,string buttonTxt)
		{
			GameObject tmpWindow = Instantiate(Resources.Load("prefabs/ui/TextWindow"), new Vector3(Screen.width * 0.5f /X.i.ratioW,Screen.height * 0.5f /X.i.ratioW,- 500), Quaternion.identity) as GameObject; 
			TextWindow tmpComponent = tmpWindow.transform.FindChild(("ScrollableArea_Vertical")).GetComponent<TextWindow>();
			tmpComponent.initData(txt,buttonTxt,true);
			return tmpComponent;
		}
		
		public void setMainMenuScript(menuMainScript theScript)
		{
			this.mainMenuScript = theScript;
		}

		/// <summary>
		/// First pass: for each item with a model prefix, collects ship children whose names
		/// contain the prefix into an array sized by getNumberOfMainUpgrades, so matching children
		/// must not outnumber that. Add throws if two items share a prefix. Second pass: sets which
		/// models start active.
		/// </summary>
		public void loadModels()
		{
		shipChangeableModels = new Dictionary<string, GameObject[]>();
		Dictionary<string,int> shipChangeableModelsLevel = new Dictionary<string, int>();
		foreach(InventoryItem[] invItemList in X.i.inventoryItems)
		{
			for(int invItemListI = 0; invItemListI < invItemList.Length; invItemListI++)
			{
				int index = 0;
				string parentName = string.Empty;
				InventoryItem item = invItemList[invItemListI];
                parentName = item.getModelParentPrefix();
				if(parentName == null)
				{
					continue;
				}
				int shipModelsCount = shipParentObject.transform.childCount;
				GameObject[] tmpArray = new GameObject[item.getNumberOfMainUpgrades()];
				for(int i = 0; i < shipModelsCount; i++)
				{
					Transform modelTransform = shipParentObject.transform.GetChild(i);
					if(modelTransform.gameObject.name.Contains(parentName))
					{
						tmpArray[index] = modelTransform.gameObject;
						index++;
					}
				}
				if(parentName != null)
				{
                    // The level stored is the visual level when the current level is Available or
                    // Purchased, otherwise -1, so level + 1 below becomes 0.
                    if (item.stateOfCurrentLevelHasFlag(ItemShopState.Available | ItemShopState.Purchased))
					{
						shipChangeableModelsLevel.Add(parentName,item.getCurrentVisualLevel());
					}
					else
					{
						shipChangeableModelsLevel.Add(parentName,-1);
					}
					shipChangeableModels.Add(parentName,tmpArray);
				}
			}
		}
		
		int modelLevel = 0;
		foreach(string key in shipChangeableModels.Keys)
		{
			
			GameObject[] models = shipChangeableModels[key];
			int level = shipChangeableModelsLevel[key] + 1;
			
			switch(key)
			{
				// Armor parts stack: every model whose number after the last underscore is at most
				// level is active. Example: level 2 activates suffixes 0, 1 and 2 and hides 3. A
				// non-numeric suffix makes int.Parse throw.
				case "cabin_armor_":
				case "wings_armor_":
					foreach(GameObject model in models)
					{
                        // The outline component is added and built only once per model,
                        // double-sided, then its outline is hidden.
                        if(model.GetComponent<CreateObjectForOutline>() == null)
						{
							model.AddComponent<CreateObjectForOutline>();
							model.GetComponent<CreateObjectForOutline>().doubleSidedOutline = true;
							model.GetComponent<CreateObjectForOutline>().create();
						}
						setShowOutlineObj(model,false);
						string[] tmpSplits = model.name.Split(new char[]{'_'});
						modelLevel = int.Parse(tmpSplits[tmpSplits.Length - 1]);
						if(modelLevel <= level)
						{
							model.SetActive(true);
						}
						else
						{
							model.SetActive(false);
						}
					}
					break;
				// Shield models use the same stacking rule as armor.
				case "Ship_shield_T_":
				case "Ship_shield_E_":
				case "Ship_shield_F_":
					foreach(GameObject model in models)
					{
                        if(model.GetComponent<CreateObjectForOutline>() == null)
						{
							model.AddComponent<CreateObjectForOutline>();
							model.GetComponent<CreateObjectForOutline>().doubleSidedOutline = true;
							model.GetComponent<CreateObjectForOutline>().create();
						}
						setShowOutlineObj(model,false);
						string[] tmpSplits = model.name.Split(new char[]{'_'});
						modelLevel = int.Parse(tmpSplits[tmpSplits.Length - 1]);
						if(modelLevel <= level)
						{
							model.SetActive(true);
						}
						else
						{
							model.SetActive(false);
						}
					}
					break;
				// Every other part shows exactly one model, the one whose name ends with "_" plus
				// level; level 2 matches "x_2" but not "x_12".
				default:
					foreach(GameObject model in models)
					{
						if(model.GetComponent<CreateObjectForOutline>() == null)
						{
							model.AddComponent<CreateObjectForOutline>();
							model.GetComponent<CreateObjectForOutline>().doubleSidedOutline = true;
							model.GetComponent<CreateObjectForOutline>().create();
						}
						setShowOutlineObj(model,false);
						if(model.name.EndsWith("_" + level ))
						{
							model.SetActive(true);
						}
						else
						{
							model.SetActive(false);
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// Depth-first search below obj; it keeps overwriting output, so the last match in traversal
	/// order wins, and output stays as passed when nothing matches.
	/// </summary>
	public static void findChildrenRecursive(GameObject obj,string name, ref GameObject output)
	{
		foreach(Transform child in obj.transform)
		{
			if(child.gameObject.name.Equals(name))
			{
				output = child.gameObject;
			}
			if(child.childCount > 0)
			{
				findChildrenRecursive(child.gameObject,name,ref output);
			}
		}
	}

		/// <summary>
		/// Runs its body only once per instance, guarded by initialized.
		/// </summary>
		private void initData()
		{
			if (!initialized) {
				GameObject theModelGO = GameObject.Find("UI_Shop");
				initialized = true;
			}
		}
		
		public void setAnimationsOut(tk2dUIItem item)
		{

		
		}
		
		/// <summary>
		/// Makes one tab's container the scroll area's content. It moves the old container off
		/// screen to x -800 and the new one on to x 347, then sets the scroll length and rebuilds
		/// the scrollbar geometry from the saved originals minus yOffset. It then selects the tab's
		/// first item and scrolls to the top.
		/// </summary>
		public void changeContent(string toContent)
		{
		
			scrollArea = GetComponentInChildren<tk2dUIScrollableArea>();
			GameObject contentArea = scrollArea.gameObject;
			tk2dUIScrollbar scrollareaScrollbar = scrollArea.scrollBar;
			GameObject scrollareaScrollbarGO = scrollareaScrollbar.gameObject;

            GameObject showThisGO = null;
			string showWhich = null;

			// The sentinel check reads the scrollbar's original geometry only on the first call.
			if(sbTransformPosY == -9999)
			{
				sbTransformPosY = scrollareaScrollbarGO.transform.position.y;


                sbBgH = scrollareaScrollbarGO.transform.FindChild("Background").gameObject.GetComponent<tk2dSlicedSprite>().dimensions.y;
				sbBcH = scrollareaScrollbarGO.transform.GetComponent<BoxCollider>().size.y;
				sbTsp = scrollareaScrollbarGO.transform.FindChild("ThumbStartPos").position.y;
				sbBl = scrollareaScrollbar.scrollBarLength;
			}

			showWhich = toContent;

			showThisGO = contentArea.transform.FindChild(showWhich).gameObject;

			currentContainer = showWhich;

			// The old container must be moved out before contentContainer is reassigned; reversed,
			// the new container would be pushed off screen.
			scrollArea.contentContainer.transform.position = new Vector3(-800,showThisGO.transform.position.y,showThisGO.transform.position.z);
			scrollArea.contentContainer = showThisGO;
			scrollArea.contentContainer.transform.position = new Vector3(347,showThisGO.transform.position.y,showThisGO.transform.position.z);

			BoxCollider caZBc = (scrollArea.gameObject.GetComponent<BoxCollider>());
			// Example: a content size of 2000 with a collider height of 1000 gives ContentLength
			// 1500 plus the bottom margin, and a visible length of 500.
			scrollArea.ContentLength = ScrollContent.contentSizes[showWhich] - caZBc.size.y/2 + ScrollContent.SHOP_SCROLL_AREA_BOTTOM_MARGIN;
			scrollArea.VisibleAreaLength = caZBc.size.y/2;

			// The scrollbar moves down by half of yOffset, and its background, collider, thumb
			// start and bar length shrink or shift by yOffset.
			scrollareaScrollbarGO.transform.position = new Vector3(scrollareaScrollbarGO.transform.position.x,sbTransformPosY - yOffset/2,scrollareaScrollbarGO.transform.position.z);
			
			scrollareaScrollbarGO.transform.FindChild("Background").gameObject.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(scrollareaScrollbarGO.transform.FindChild("Background").gameObject.GetComponent<tk2dSlicedSprite>().dimensions.x,sbBgH - yOffset);
			
			scrollareaScrollbarGO.transform.GetComponent<BoxCollider>().size = new Vector3(scrollareaScrollbarGO.transform.GetComponent<BoxCollider>().size.x,sbBcH - yOffset/2,scrollareaScrollbarGO.transform.GetComponent<BoxCollider>().size.z);
			
			scrollareaScrollbarGO.transform.FindChild("ThumbStartPos").position = new Vector3(scrollareaScrollbarGO.transform.FindChild("ThumbStartPos").position.x,sbTsp - yOffset,scrollareaScrollbarGO.transform.FindChild("ThumbStartPos").position.z);
			
			scrollareaScrollbar.scrollBarLength = sbBl - yOffset;
			
			// The container must hold at least one list item, since index 0 is selected without a
			// check.
			shopContentScrollArea.GetComponent<ScrollContent>().getShopListItems(showWhich)[0].GetComponent<ShopListItem>().shopListItemSelected();
			
			// Resets to the top without firing the scroll area's change events.
			scrollArea.SetScrollPercentWithoutEvent(0);
		}
		
		/// <summary>
		/// Starts the scroll hint only if the player has not seen it; animationFinished calls this
		/// when ui_shop_opening ends with null data.
		/// </summary>
		public void doStartFirstScroll()
		{
			if(!X.i.firstScrollInShop)
			{
				startFirstScroll = true;
				firstScrollTime = 0;
				scrollArea.SetScrollPercentWithoutEvent(0);
			}
		}
		
		/// <summary>
		/// Depth-first collection of sliced and plain sprite components below obj, in the same
		/// traversal order as fillArrayWithBaseColors, so the two lists line up index by index.
		/// </summary>
		private void fillArrayWithSprites(GameObject obj,List<tk2dBaseSprite> inputArray)
	{
		foreach(Transform child in obj.transform)
		{
			if(child.GetComponent<tk2dSlicedSprite>())
			{
				inputArray.Add(child.GetComponent<tk2dSlicedSprite>());
			}
			if(child.GetComponent<tk2dSprite>())
			{
				inputArray.Add(child.GetComponent<tk2dSprite>());

			}
			if(child.childCount > 0)
			{
				fillArrayWithSprites(child.gameObject,inputArray);
			}
		}
	}
		
		/// <summary>
		/// Collects sprite colors in the same order as fillArrayWithSprites.
		/// </summary>
		private void fillArrayWithBaseColors(GameObject obj,List<Color> inputArray)
	{
		foreach(Transform child in obj.transform)
		{
			if(child.GetComponent<tk2dSlicedSprite>())
			{
				inputArray.Add(child.GetComponent<tk2dSlicedSprite>().color);
			}
			if(child.GetComponent<tk2dSprite>())
			{
				inputArray.Add(child.GetComponent<tk2dSprite>().color);
			}
			if(child.childCount > 0)
			{
				fillArrayWithBaseColors(child.gameObject,inputArray);
			}
		}
	}
		
		/// <summary>
		/// Adds one entry for every child, using the sprite's color with alpha 0, or a default
		/// color with alpha 0 when the child has no sprite.
		/// </summary>
		private void fillArrayWithTransparentColors(GameObject obj,List<Color> inputArray)
	{
		foreach(Transform child in obj.transform)
		{
			Color tmpColor = new Color();
			if(child.GetComponent<tk2dSlicedSprite>())
			{
				tmpColor = child.GetComponent<tk2dSlicedSprite>().color;
			}
			if(child.GetComponent<tk2dSprite>())
			{
				tmpColor = child.GetComponent<tk2dSprite>().color;
			}

			inputArray.Add(new Color(tmpColor.r,tmpColor.g,tmpColor.b,0));
			
			if(child.childCount > 0)
			{
				fillArrayWithTransparentColors(child.gameObject,inputArray);
			}
			
		}
	}
		
		/// <summary>
		/// Per-frame driver for the tutorial pulse, the outline alpha, the stat text pulse, the
		/// ship shake and the first-scroll hint.
		/// </summary>
		private void Update()
		{
            UpdateOfferExpiration();
            
            if(showTutorial2AreaAnim)
			{
				// PingPong(Time.time, 1) swings the sprite from its base color to green and back
				// once every two seconds.
				tutorial2AnimSprite.color = Color.Lerp(tutorial2AnimSpriteColor,Color.green,Mathf.PingPong(Time.time * 1,1));
				if(tut2ColorCounter > 4)
				{
				}

				// A peak counts when green is within 0.01 and re-arms only after it falls more
				// than 0.5 away, so each peak plays the pulse sound once.
				if((Color.green - tutorial2AnimSprite.color).g < 0.01f)
				{
					if(!colorCounterTmp)
					{
						tut2ColorCounter++;
						playSoundDelayed(hangarScript.instance.clipTutorialPulse,0f);
						colorCounterTmp = true;
					}
					
				}
				else if((Color.green - tutorial2AnimSprite.color).g > 0.5f)
				{
					colorCounterTmp = false;
				}
			}


			//pulse color
			if(!showingMaxPulse)
			{		
				PULSING_VALUE = Mathf.PingPong(Time.time,PULSING_PING_PING_MAX);
				PULSING_OUTLINE_OBJ_VALUE = Mathf.PingPong(Time.time/4,PULSING_PING_PING_OUTLINE_OBJ_MAX);
				foreach(MeshRenderer mr in currentShowedOutlineObjects)
				{
					mr.material.SetColor("_Color",new Color(CreateObjectForOutline.outlineColor.r,CreateObjectForOutline.outlineColor.g,CreateObjectForOutline.outlineColor.b, PULSING_OUTLINE_OBJ_VALUE + 0.1f)); 
				} 
			}
			else if(showingMaxPulseRising)
			{
				// Rising max pulse: each frame moves alpha a 4 * deltaTime share of the way to 1,
				// about one fifteenth at 60 fps; the first renderer past 0.95 switches to the
				// falling phase.
				foreach(MeshRenderer mr in currentShowedOutlineObjects)
				{
					mr.material.SetColor("_Color",new Color(CreateObjectForOutline.outlineColor.r,CreateObjectForOutline.outlineColor.g,CreateObjectForOutline.outlineColor.b,Mathf.Lerp(mr.material.GetColor("_Color").a,1,4 * Time.deltaTime))); 
					if(mr.material.GetColor("_Color").a  >= 0.95f)
					{
						showingMaxPulseRising = false;
					}
				}
			}
			else
			{
				// Falling phase: alpha eases toward the current normal pulse value; once within
				// 0.01 it snaps there and normal pulsing resumes.
				foreach(MeshRenderer mr in currentShowedOutlineObjects)
				{
					
					mr.material.SetColor("_Color",new Color(CreateObjectForOutline.outlineColor.r,CreateObjectForOutline.outlineColor.g,CreateObjectForOutline.outlineColor.b,Mathf.Lerp(mr.material.GetColor("_Color").a,PULSING_OUTLINE_OBJ_VALUE + 0.1f,4 * Time.deltaTime))); 
					if(mr.material.GetColor("_Color").a  <= PULSING_OUTLINE_OBJ_VALUE + 0.1f + 0.01f)
					{
						mr.material.SetColor("_Color",new Color(CreateObjectForOutline.outlineColor.r,CreateObjectForOutline.outlineColor.g,CreateObjectForOutline.outlineColor.b,PULSING_OUTLINE_OBJ_VALUE + 0.1f));
						showingMaxPulse = false;
					}
				}
				
			}
			// Stat "up" text alpha is 0.6 + 2 * PULSING_OUTLINE_OBJ_VALUE, so it swings between
			// 0.6 and 1.0.
			if(pulseDamage)
			{
				damageUpText.color = new Color(damageUpText.color.r,damageUpText.color.g,damageUpText.color.b,0.6f + (PULSING_OUTLINE_OBJ_VALUE) * 2);
			}
			if(pulseArmor)
			{
				armorUpText.color = new Color(armorUpText.color.r,armorUpText.color.g,armorUpText.color.b,0.6f + (PULSING_OUTLINE_OBJ_VALUE) * 2);
			}
			if(pulseSpeed)
			{
				speedUpText.color = new Color(speedUpText.color.r,speedUpText.color.g,speedUpText.color.b,0.6f + (PULSING_OUTLINE_OBJ_VALUE) * 2);
			}

			// The previous offset is undone before a new random one is applied, so the ship
			// jitters around its rest position. maxShaking decays about e^(-4t): from 5 it reaches
			// 0.1 after roughly one second, when shaking stops.
			if(shaking)
			{
				shipParentObject.transform.Translate(-shakingX,-shakingY,-shakingZ);
				maxShaking = Mathf.Lerp(maxShaking,0,4 * Time.deltaTime);
				shakingX = UnityEngine.Random.Range(-maxShaking,maxShaking);
				shakingY = UnityEngine.Random.Range(-maxShaking,maxShaking);
				shakingZ = UnityEngine.Random.Range(-maxShaking,maxShaking);
				shipParentObject.transform.Translate(shakingX,shakingY,shakingZ);
				if(maxShaking <= 0.1f)
				{
					shaking = false;
				}
			}
			
			if(revealing == ShopScript.Revealing.showing)
			{
			}
			else if(revealing == ShopScript.Revealing.hiding)
			{
				
			}



			// The first-scroll hint waits until the tutorial 2 pulse is off, and needs the scroll
			// area and an active object.
			if(!showTutorial2AreaAnim)
			{
				if(startFirstScroll && scrollArea != null && this.gameObject.activeInHierarchy)
				{
					// The first running frame records the start time, so the PingPong below begins
					// at 0.
					if(firstScrollTime == 0)
					{
						firstScrollTime = Time.time;
					}
					// Scroll percent swings 0 to 1 over one second and back over the next.
					float tmpCurrentValue = Mathf.PingPong(Time.time - firstScrollTime,1);
					scrollArea.SetScrollPercentWithoutEvent(tmpCurrentValue);
					// Counts direction reversals. Trace: frame 0 gives 0, not above 0, so up is
					// armed; the rise makes the count 1, the turn at 1 makes it 2, the next rise
					// makes it 3. The hint therefore stops after one full down-and-back pass,
					// about two seconds, and is marked seen.
					if(tmpCurrentValue > lastFirtScrollValue)
					{
						if(firstScrollUp)
						{
							firstScrollCounter++;
						}
						firstScrollDown = true;
						firstScrollUp = false;
					}
					else
					{
						if(firstScrollDown)
						{
							firstScrollCounter++;
						}
						firstScrollDown = false;
						firstScrollUp = true;
					}
					if(firstScrollCounter > 2)
					{
						startFirstScroll = false;
						X.i.firstScrollInShop = true;
					}
					else
					{
						
					}
					lastFirtScrollValue = tmpCurrentValue;
				}
			}
		}
        /// <summary>
        /// The offer countdown text is rewritten every frame from hangarScript.
        /// </summary>
        private void UpdateOfferExpiration()
        {
            offerExpirationText.text = hangarScript.instance.GetOfferExpiration();
        }
		/// <summary>
		/// Stops the arrow animation and, only while the opening clip runs forward at speed 1 as
		/// set by Show, starts watching for its end.
		/// </summary>
		private void animateSwipeButtonList()
		{
			
			gameObject.GetComponent<Animation>().Stop("shop_menu_arrows_anim");
			if(gameObject.GetComponent<Animation>()["ui_shop_opening"].speed == 1)
			{
				StartCoroutine(checkForAnimationEnd(shipParentObject,"ui_shop_opening",null));
				StartCoroutine(checkForSwipeListDoneAnimating());
			}
			
		}

	/// <summary>
	/// The delay runs as a coroutine on this component, so Unity stops it if this object is
	/// deactivated first.
	/// </summary>
	public void playSoundDelayed(AudioClip sound,float delay)
	{
		StartCoroutine(doPlaySoundDelayed(sound,delay));
	}

	private IEnumerator doPlaySoundDelayed(AudioClip sound,float delay)
	{
		yield return new WaitForSeconds(delay);
		X.playSound(sound,1);
	}

	/// <summary>
	/// After 0.8 seconds it starts the part-swap animation: weapons and the engine use
	/// weapons_leaving, armor and shields use armor_arriving. Other types animate nothing but still
	/// clear animationDelayRunning.
	/// </summary>
	private IEnumerator doItemUpgradedWithDelay(InventoryItem _item,GameObject _currentModel,GameObject _nextWeaponModel)
	{
		yield return new WaitForSeconds(0.8f);
	
		if(_item.getType() == X.InventoryItemType.WeaponPrimary)
		{
			changeWeaponModel(_currentModel,_nextWeaponModel,_item,"weapons_leaving");
		}
		else if(_item.getType() == X.InventoryItemType.Armor)
		{
			changeArmorModel(_currentModel,_nextWeaponModel,_item);
		}
		else if(_item.getType() == X.InventoryItemType.WeaponSecondary)
		{
			changeWeaponModel(_currentModel,_nextWeaponModel,_item,"weapons_leaving");
		}
		else if(_item.getType() == X.InventoryItemType.Engine)
		{
			changeWeaponModel(_currentModel,_nextWeaponModel,_item,"weapons_leaving");
		}
		else if(_item.getType() == X.InventoryItemType.Shield)
		{
			changeArmorModel(_currentModel,_nextWeaponModel,_item);
		}
		animationDelayRunning = false;
	}
	public void startLeavingOfWeaponModel(GameObject weaponModelParent)
	{
	}
		
		/// <summary>
		/// Runs the opening clip forward; if it is already playing, for example reversing after
		/// Hide, changing the speed to 1 turns it around from its current time.
		/// </summary>
		public void Show()
		{
			revealing = ShopScript.Revealing.showing;
			
			
			gameObject.GetComponent<Animation>()["ui_shop_opening"].speed = 1;
			if(!gameObject.GetComponent<Animation>().IsPlaying("ui_shop_opening"))
			{
				gameObject.GetComponent<Animation>().Play();
			}
			
			
		}
		
		/// <summary>
		/// Clears the outlines and camera target, plays the opening clip backward at double speed,
		/// and saves game data.
		/// </summary>
		public void Hide()
		{
			X.playSound(hangarScript.instance.clipButtonClick,1);
			if(lastSelectedModels != null)
			{
				setShowOutlineObj(lastSelectedModels,false);
			}
			if(lastSelectedModel != null)
			{
				setShowOutlineObj(lastSelectedModel,false);
			}
			
			mainMenuScript.changeTargetLookAt(null);
			
			revealing = ShopScript.Revealing.hiding;
			gameObject.GetComponent<Animation>().Stop("shop_menu_arrows_anim");
			
			
			// Speed -2 plays the clip backward twice as fast as opening.
			gameObject.GetComponent<Animation>()["ui_shop_opening"].speed = -2;
			
			if(!gameObject.GetComponent<Animation>().IsPlaying("ui_shop_opening"))
			{
				gameObject.GetComponent<Animation>().Play("ui_shop_opening");
				// Time is set to the clip length after Play so a fresh backward run starts from
				// the end; a clip already playing just reverses from where it is.
				gameObject.GetComponent<Animation>()["ui_shop_opening"].time = gameObject.GetComponent<Animation>()["ui_shop_opening"].length;
			}
			
			X.saveData();
		}
		
		/// <summary>
		/// Upgrade progress goes through the item; its result arrives back here through the
		/// UpgradeDelegate callbacks registered in Awake.
		/// </summary>
		public void upgradeItem(ShopListItem listItem)
		{
			InventoryItem tmpItem = listItem.getItemData();
			tmpItem.upgradeProggress();
		}
		
		/// <summary>
		/// Lets every inventory item's list entry disable its button if it needs to.
		/// </summary>
		public void checkButtons()
		{
			foreach(InventoryItem[] tmpInvItems in X.i.inventoryItems)
			{
				foreach(InventoryItem tmpItem in tmpInvItems)
				{
					tmpItem.getShopListItemParentObject().changeButtonToDisabledIfNeeded();
				}
			}
		}
		
		/// <summary>
		/// Clears any outline-only preview before buying the base level, then calls itemUpgraded
		/// directly with sound so the new part animates onto the ship.
		/// </summary>
		public void buyBaseItem(ShopListItem listItem)
		{
			Debug.Log("buyBaseItem currentModel:" + currentModel);
			if(lastParentLeaveOutline != null)
			{
				enableDisableParentAndLeaveOutline(lastParentLeaveOutline,false);
			}
			InventoryItem tmpItem = listItem.getItemData();
			tmpItem.buyBaseLevel(true);
			((UpgradeDelegate)this).itemUpgraded(tmpItem,true);
		}
		
		/// <summary>
		/// Builds two overlaid strings with the same layout. For value 50 and add 10, the main text
		/// shows "50" and hides "+ 10", while the up text hides "50" and shows "+ 10" in green. A
		/// negative add uses red and "-" with the absolute value; zero shows the plain value and
		/// clears the up text.
		/// </summary>
		public void setCurrentValue(GameObject itemParent, int currentValue,int addValue)
		{

			tk2dTextMesh tmpMainText = itemParent.transform.FindChild("value").gameObject.GetComponent<tk2dTextMesh>();
			tk2dTextMesh tmpUpText = itemParent.transform.FindChild("value_up").gameObject.GetComponent<tk2dTextMesh>();
			
			bool showPulse = false;
			string tmpColor = string.Empty;
			string tmpOperand = string.Empty;
			
			if(addValue > 0)
			{
				tmpColor = greenValueFormat;
				tmpOperand = "+";
				showPulse = true;
			}
			else if(addValue < 0)
			{
				tmpColor = redValueFormat;
				tmpOperand = "-";
				showPulse = true;
			}
			else
			{
				tmpMainText.text = currentValue + string.Empty;
				tmpUpText.text = string.Empty;
				return;
			}
			// Only the three known stat objects get a pulse flag; any other parent only has its
			// text set.
			if(showPulse)
			{
				if(itemParent == damageUpgrade)
				{
					pulseDamage = true;
				}
				else if(itemParent == speedUpgrade)
				{
					pulseSpeed = true;
				}
				else if(itemParent == armorUpgrade)
				{
					pulseArmor = true;
				}	
			}
			
			tmpMainText.text = currentValue + " " + transparentValueFormat + tmpOperand + " " + Mathf.Abs(addValue);
			tmpUpText.text = transparentValueFormat + currentValue + " " + tmpColor + tmpOperand + " " + Mathf.Abs(addValue);
		}
		
		/// <summary>
		/// Shows only the plain value and stops that stat's text pulse.
		/// </summary>
		public void resetToCurrentValue(GameObject itemParent, int currentValue)
		{
			tk2dTextMesh tmpMainText = itemParent.transform.FindChild("value").gameObject.GetComponent<tk2dTextMesh>();
			tk2dTextMesh tmpUpText = itemParent.transform.FindChild("value_up").gameObject.GetComponent<tk2dTextMesh>();
			{
				tmpMainText.text = currentValue + string.Empty;
				tmpUpText.text = string.Empty;
				if(itemParent == damageUpgrade)
				{
					pulseDamage = false;
				}
				else if(itemParent == speedUpgrade)
				{
					pulseSpeed = false;
				}
				else if(itemParent == armorUpgrade)
				{
					pulseArmor = false;
				}	
			}
		}
		
		/// <summary>
		/// Handles choosing a list item. It stores it as selectedItem, refreshes the current tab's
		/// entries, previews stat changes, outlines the matching ship models and points the camera
		/// at them. Armor and shields use stacked models, every other type uses one model. A null
		/// item is stored and nothing else happens.
		/// </summary>
		public void selectItem(ShopListItem listItem,bool playClick)
		{	
			if(playClick && hangarScript.instance != null)
			{
				X.playSound(hangarScript.instance.clipButtonClick,1);
			}
			bool alreadyEquipped = false;
			// Selecting the same item again is noted as alreadyEquipped.
			if(selectedItem == listItem)
			{
				alreadyEquipped = true;
			}
			
			selectedItem = listItem;
			
			if(selectedItem == null)
			{
				return;
			}
			
			selectedItem.setParticleSystem(sparkleParticlesGO,sparkleParticles);
			
			// Every entry in the visible tab refreshes its own selected look.
			foreach(GameObject tmpGo in shopContentScrollArea.GetComponent<ScrollContent>().getShopListItems(currentContainer))
			{
				tmpGo.GetComponent<ShopListItem>().refreshSelected();
			}
			
			
			
	
			// All three stats reset first, then only the stats the item type affects show a
			// preview; Mods show none.
			resetToCurrentValue(damageUpgrade,X.i.getCurrentDmg());
			resetToCurrentValue(speedUpgrade,X.i.getCurrentSpeed());
			resetToCurrentValue(armorUpgrade,X.i.getCurrentArmor());
			
			// Speed change is projected speed minus current speed; for example torque 100 and
			// projected weight 30 give 70, so a current 75 shows "- 5".
			int tmpAddSpeed = getUpgradeSpeed(selectedItem) - X.i.getCurrentSpeed();
		switch(selectedItem.getItemData().getType())
		{
			case X.InventoryItemType.WeaponPrimary:
			case X.InventoryItemType.WeaponSecondary:
				setCurrentValue(damageUpgrade,X.i.getCurrentDmg(),getUpgradeDmg(selectedItem) - X.i.getCurrentDmg());
				setCurrentValue(speedUpgrade,X.i.getCurrentSpeed(),tmpAddSpeed);
				break;
			
			case X.InventoryItemType.Armor:
			case X.InventoryItemType.Shield:
				setCurrentValue(armorUpgrade,X.i.getCurrentArmor(),getUpgradeArmor(selectedItem) - X.i.getCurrentArmor());
				setCurrentValue(speedUpgrade,X.i.getCurrentSpeed(),tmpAddSpeed);
				break;
			case X.InventoryItemType.Engine:
				setCurrentValue(speedUpgrade,X.i.getCurrentSpeed(),tmpAddSpeed);
				break;
		}
			
			InventoryItem tmpModelInvItem = listItem.getItemData();
			
			
			
			if(lastSelectedModel != null)
			{
				setShowOutlineObj(lastSelectedModel,false);
			}
			if(lastSelectedModels != null)
			{
				setShowOutlineObj(lastSelectedModels,false);
			}
			// Armor and shield parts stack several models, so this branch gathers a list of them.
			if(tmpModelInvItem.getType() == X.InventoryItemType.Armor || tmpModelInvItem.getType() == X.InventoryItemType.Shield)
			{
				enableDisableParentAndLeaveOutline(lastParentLeaveOutline,false);
				lastParentLeaveOutline = null;
				lastParentLeaveOutlineInvItem = null;
				List<GameObject> tmpWeaponModels = new List<GameObject>();
				
				string parentName = tmpModelInvItem.getModelParentPrefix();
				List<bool> isActive = new List<bool>();
				
				if(parentName != null)
				{
					int tmpMI = shipParentObject.transform.childCount;
					for(int i = 0; i < tmpMI; i++)
					{
						Transform modelTransform = shipParentObject.transform.GetChild(i);
						if(modelTransform.gameObject.name.Contains(parentName))
						{
							// A numeric suffix after the last underscore picks every model up to
							// level + 1; example: current level 1 picks suffixes 0, 1 and 2.
							// Otherwise only names ending with level + 1 are picked.
							string[] tmpSplits = modelTransform.gameObject.name.Split(new string[]{"_"},System.StringSplitOptions.None);
							int tempResult = 0;
							bool result = int.TryParse(tmpSplits[tmpSplits.Length - 1],out tempResult);
							// Items with relative icons use the visual level instead of the
							// current level.
							if(!tmpModelInvItem.hasRelativeIconsItem())
							{
								if(!result)
								{
									if(modelTransform.gameObject.name.EndsWith(string.Empty + (listItem.getItemData().getCurrentLevel() + 1)))
									{
										// Each isActive entry is true when that model is currently
										// hidden in the hierarchy.
										isActive.Add(!modelTransform.gameObject.activeInHierarchy);
										tmpWeaponModels.Add(modelTransform.gameObject);
									}	
								}
								else
								{
									if(tempResult <= (listItem.getItemData().getCurrentLevel() + 1))
									{
										isActive.Add(!modelTransform.gameObject.activeInHierarchy);
										tmpWeaponModels.Add(modelTransform.gameObject);
									}
								}
							}
							else
							{
								if(!result)
								{
									if(modelTransform.gameObject.name.EndsWith(string.Empty + (listItem.getItemData().getCurrentVisualLevel() + 1)))
									{
										isActive.Add(!modelTransform.gameObject.activeInHierarchy);
										tmpWeaponModels.Add(modelTransform.gameObject);
									}
								}
								else
								{
									if(tempResult <= (listItem.getItemData().getCurrentVisualLevel() + 1))
									{
										isActive.Add(!modelTransform.gameObject.activeInHierarchy);
										tmpWeaponModels.Add(modelTransform.gameObject);
									}
								}
							}
						}
					}

					int tmpModelsMaxI = tmpWeaponModels.Count;
					int tmpCurActiveMaxI = isActive.Count;

					if(lastSelectedModels != null)
					{
						setShowOutlineObj(lastSelectedModels,false);
					}
					// The outline shows when the last gathered model is already visible.
					if(tmpCurActiveMaxI != 0 && isActive.ToArray()[tmpCurActiveMaxI - 1] == false) 
					{
						setShowOutlineObj(tmpWeaponModels.ToArray(),true);
					}
					
					// For an unpurchased level, the last gathered model becomes an outline-only
					// preview; this needs at least one gathered model.
					if(!tmpModelInvItem.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
					{			
						lastParentLeaveOutline = tmpWeaponModels.ToArray()[tmpModelsMaxI - 1];
						lastParentLeaveOutlineInvItem = listItem.getItemData();
						enableDisableParentAndLeaveOutline(tmpWeaponModels.ToArray()[tmpModelsMaxI - 1],true);
					}
					
					// When the last gathered model is hidden, all are remembered and the last is
					// dropped, so it is left out of currentModels and the camera target.
					if(tmpCurActiveMaxI != 0 && isActive.ToArray()[tmpCurActiveMaxI - 1] == true)
					{
						lastSelectedModels = tmpWeaponModels.ToArray();
						tmpWeaponModels.RemoveAt(tmpCurActiveMaxI - 1);
					}
				}
				else
				{
					setShowOutlineObj(lastSelectedModels,false);
				}
				
				currentModels = tmpWeaponModels.ToArray();
				
				// The camera moves only when a previous model set existed, and it looks at the
				// first gathered model; otherwise it is released.
				if(tmpWeaponModels.Count != 0 && tmpModelInvItem.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
				{
					if(lastSelectedModels != null)
					{
						mainMenuScript.changeTargetLookAt(tmpWeaponModels.ToArray()[0]);
					}
					lastSelectedModels = tmpWeaponModels.ToArray();

				}
				else
				{
					mainMenuScript.changeTargetLookAt(null);
				}
				
			}
			else
			{
				enableDisableParentAndLeaveOutline(lastParentLeaveOutline,false);
				lastParentLeaveOutline = null;
				lastParentLeaveOutlineInvItem = null;
				// Single-model branch: takes the first ship child that contains the prefix and
				// ends with the current level + 1.
				GameObject tmpCurrentModel = null;
				
				string parentName = tmpModelInvItem.getModelParentPrefix();
				bool isActive = false;
				
				if(parentName != null)
				{
					int tmpMI = shipParentObject.transform.childCount;
					for(int i = 0; i < tmpMI; i++)
					{
						Transform modelTransform = shipParentObject.transform.GetChild(i);
						if(modelTransform.gameObject.name.Contains(parentName) && modelTransform.gameObject.name.EndsWith(string.Empty + (listItem.getItemData().getCurrentLevel() + 1)))
						{
							isActive = !modelTransform.gameObject.activeInHierarchy;
							tmpCurrentModel = modelTransform.gameObject;
							break;
						}
					}
					if(lastSelectedModel != null)
					{
						setShowOutlineObj(lastSelectedModel,false);
					}
					// A visible model gets an outline; a hidden one becomes lastSelectedModel and
					// currentModel turns null, so a later upgrade only plays the arrival of the
					// new model.
					if(!isActive)
					{
						setShowOutlineObj(tmpCurrentModel,true);
					}
					if(!tmpModelInvItem.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
					{			
						lastParentLeaveOutline = tmpCurrentModel;
						lastParentLeaveOutlineInvItem = listItem.getItemData();
						enableDisableParentAndLeaveOutline(tmpCurrentModel,true);
					}
					
					if(isActive)
					{
						lastSelectedModel = tmpCurrentModel;
						tmpCurrentModel = null;
					}
					
				}
				else
				{
					setShowOutlineObj(lastSelectedModel,false);
				}
				
				currentModel = tmpCurrentModel;
				
				// The camera targets the model only for a purchased level when a model was
				// selected before; otherwise it is released.
				if(tmpCurrentModel != null && tmpModelInvItem.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
				{			
					if(lastSelectedModel != null)
					{
						Debug.Log("tmpCurrentModel " + tmpCurrentModel.name);
						mainMenuScript.changeTargetLookAt(tmpCurrentModel);
					}
					lastSelectedModel = tmpCurrentModel;
				}
				else if(mainMenuScript != null)
				{
					mainMenuScript.changeTargetLookAt(null);
				}
			}  

			if(alreadyEquipped && tmpModelInvItem.isEquippable())
			{
			}
			showFrontZoom();
		}

		/// <summary>
		/// Moves the menu camera to a fixed position and rotation; nothing happens when no main
		/// menu script was set.
		/// </summary>
		public void showFrontZoom()
		{
			if(mainMenuScript != null)
			{
				mainMenuScript.setCamRotationAndPosition(new Vector3(100.5f,3144.8f,24.9f),new Vector3(11.2f,275.6f,0));
			}
			return;
			
		}
		
		/// <summary>
		/// Plays a click and releases the camera target so the whole ship is framed.
		/// </summary>
		public void showWholeShip()
		{
			X.playSound(hangarScript.instance.clipButtonClick,1);
			mainMenuScript.changeTargetLookAt(null);
		}
	
	/// <summary>
	/// Enabling activates parent, hides its non-outline children and its own renderer, shows its
	/// "outline_obj" child and registers that child's renderers for pulsing. Disabling deactivates
	/// parent itself, reverses the child states and clears the preview fields. Null is a no-op.
	/// </summary>
	void enableDisableParentAndLeaveOutline(GameObject parent, bool enableOutline)
	{
		if(parent == null)
		{
			return;
		}
		currentShowedOutlineObjects.Clear();
		int childrenCount = parent.transform.childCount;
		parent.SetActive(enableOutline);
		for(int i = 0; i < childrenCount; i++)
		{
			GameObject tmpGo = parent.transform.GetChild(i).gameObject;
			if(!tmpGo.name.Equals("outline_obj"))
			{
				tmpGo.SetActive(!enableOutline);
			}
			else
			{
				tmpGo.SetActive(enableOutline);
				if(enableOutline)
				{
					addAllMeshRenderers(tmpGo);
				}
			}
		}
		MeshRenderer tmpMr = parent.GetComponent<MeshRenderer>();
		if(tmpMr != null)
		{
			tmpMr.enabled = !enableOutline;
		}
		if(!enableOutline)
		{
			lastParentLeaveOutline = null;
			lastParentLeaveOutlineInvItem = null;
		}
	}

	/// <summary>
	/// Renderers whose material alpha Update animates; each outline call clears it first, so only
	/// the latest call's renderers pulse.
	/// </summary>
	List<MeshRenderer> currentShowedOutlineObjects = new List<MeshRenderer>();
	
	/// <summary>
	/// Toggles the outline child named by CreateObjectForOutline.OUTLINE_OBJ_NAME and registers its
	/// renderers only when showing; the list is cleared even when parent is null.
	/// </summary>
	void setShowOutlineObj(GameObject parent,bool val)
	{
		currentShowedOutlineObjects.Clear();
		if(parent == null)
		{
			return;
		}

		Transform tmpT = parent.transform.FindChild((CreateObjectForOutline.OUTLINE_OBJ_NAME));
		if(tmpT != null)
		{
			GameObject tmpGo = tmpT.gameObject;
			tmpGo.SetActive(val);
			if(val)
			{
				addAllMeshRenderers(tmpGo);
				
			}
		}
		else
		{
			Debug.LogWarning("Oject " + parent.name + " doesn't have " +  CreateObjectForOutline.OUTLINE_OBJ_NAME);
		}
		
	}

	/// <summary>
	/// Registers the renderer on the object and those from GetComponentsInChildren, which in Unity
	/// includes the object itself.
	/// </summary>
	void addAllMeshRenderers(GameObject _parentObject)
	{
		MeshRenderer tmpMr = _parentObject.GetComponent<MeshRenderer>();
		if(tmpMr != null)
		{
			currentShowedOutlineObjects.Add(tmpMr);
		}
		MeshRenderer[] tmpMrsInChild = _parentObject.GetComponentsInChildren<MeshRenderer>();
		for(int tmpMriic = 0; tmpMriic < tmpMrsInChild.Length; tmpMriic++)
		{
			currentShowedOutlineObjects.Add(tmpMrsInChild[tmpMriic]);
		}
	}

	/// <summary>
	/// Array form of setShowOutlineObj: skips null entries, and registers each outline child's
	/// renderers whether showing or hiding.
	/// </summary>
	void setShowOutlineObj(GameObject[] parents,bool val)
	{
		currentShowedOutlineObjects.Clear();
		if(parents == null)
		{
			return;
		}
		
		foreach(GameObject parent in parents)
		{
			if(parent == null)
			{
				continue;
			}
			Transform tmpT = parent.transform.FindChild((CreateObjectForOutline.OUTLINE_OBJ_NAME));
			if(tmpT != null)
			{
				GameObject tmpGo = tmpT.gameObject;
				tmpGo.SetActive(val);
				addAllMeshRenderers(tmpGo);
			}
			else
			{
				Debug.LogWarning("Oject " + parent.name + " doesn't have " +  CreateObjectForOutline.OUTLINE_OBJ_NAME);
			}
		}
	}

	/// <summary>
	/// Plays armor_arriving forward and hands the end handler what to swap. For an Armor_Motor
	/// item, it finds the first active ship child matching the prefix and passes it with the new
	/// model so animationFinished hides it and shows the new one. Other items pass only the new
	/// model.
	/// </summary>
	public void changeArmorModel(GameObject currentModel, GameObject newModelParent, InventoryItem item)
	{

		bool tmpResult = modelsAnimation.Play("armor_arriving");
		if(lastSelectedModels != null)
		{
			setShowOutlineObj(lastSelectedModels,false);
		}
		if(item.getEquipItem() == X.EquipItem.Armor_Motor)
		{
			GameObject tmpCurrentMotor = null;
			string parentName = item.getModelParentPrefix();
			if(parentName != null)
			{
				int tmpMI = shipParentObject.transform.childCount;
				for(int i = 0; i < tmpMI; i++)
				{
					Transform modelTransform = shipParentObject.transform.GetChild(i);
					if(modelTransform.gameObject.name.Contains(parentName) && modelTransform.gameObject.activeInHierarchy)
					{
						tmpCurrentMotor = modelTransform.gameObject;
						break;
					}
				}
			}
			StartCoroutine(checkForAnimationEnd(shipParentObject,"armor_arriving",new GameObject[]{tmpCurrentMotor,newModelParent}));
		}
		else
		{
			StartCoroutine(checkForAnimationEnd(shipParentObject,"armor_arriving",newModelParent));
		}
	}
	
	/// <summary>
	/// With a current model, it puts sparkles at its markers, shakes the ship, reparents both
	/// models under leavingAnimationParent and plays the clip forward. Without one, it shows the
	/// new model and plays the clip backward from its end, so the part only arrives.
	/// </summary>
	public void changeWeaponModel(GameObject currentModelParent, GameObject newModelParent, InventoryItem item, string animationName)
	{
		GameObject tmpParticleParent = null;
		GameObject tmpParticleParent2 = null;
		
		if(currentModelParent != null)
		{
			findChildrenRecursive(currentModelParent, "sparklesL",ref tmpParticleParent);
			findChildrenRecursive(currentModelParent, "sparklesR",ref tmpParticleParent2);

			// Only the left marker is checked; the right marker must exist whenever the left does.
			if(tmpParticleParent != null)
			{
					disassembleSparkleParticlesGO[0].transform.position = tmpParticleParent.transform.position;
					disassembleSparkleParticlesGO[1].transform.position = tmpParticleParent2.transform.position;
					disassembleSparkleParticles[0].Play();
					disassembleSparkleParticles[1].Play();
			}
			startShakeOfShip(4,6);
			if(lastSelectedModel != null)
			{
				setShowOutlineObj(lastSelectedModel,false);
			}
			currentModelParent.transform.parent = leavingAnimationParent.transform;
			
			newModelParent.transform.parent = leavingAnimationParent.transform;
			bool tmpResult = modelsAnimation.Play(animationName);
			StartCoroutine(checkForAnimationEnd(shipParentObject,animationName, new GameObject[]{currentModelParent,newModelParent}));
			
		}
		else if(newModelParent)
		{
			newModelParent.SetActive(true);
			newModelParent.transform.parent = leavingAnimationParent.transform;
			modelsAnimation[animationName].time = modelsAnimation[animationName].length; // set the start position to the end of leving animation
			modelsAnimation[animationName].speed = -1; // play the leavingTime from end of animaation to 0
			bool tmpResult = modelsAnimation.Play(animationName);
			StartCoroutine(checkForAnimationEnd(shipParentObject,animationName, newModelParent));
		}
		
	}
	
	/// <summary>
	/// Busy while the 0.8 second delay runs or while any clip on the ship's Animation plays; any
	/// caller can use it to hold off new actions.
	/// </summary>
	public bool animationIsPlaying()
	{

		if(animationDelayRunning)
		{
			return true;
		}
		foreach(AnimationState anim in modelsAnimation)
		{
			if(modelsAnimation.IsPlaying(anim.name))
			{
				return true;
			}
		}
		return false;
	}
	
	IEnumerator checkForSwipeListDoneAnimating()
	{
		yield return new WaitForSeconds(0.1f);
	}
	
	/// <summary>
	/// Acts on the clip name and on the type of optionalData. weapons_leaving going forward leads
	/// to reverse play; the end of reverse play resets the clip to forward defaults, sparkles,
	/// shakes and moves the model back under the ship. Null data with the opening clip starts the
	/// scroll hint. Each call ends by reselecting the selected item.
	/// </summary>
	private void animationFinished(GameObject animationParentObject,string clipName, object optionalData)
	{
		if(clipName.Equals("weapons_leaving"))
		{
			// Pair data: index 0 is the model leaving, index 1 the model arriving.
			if(optionalData.GetType() == typeof(GameObject[]))
			{
				float curSpeed = modelsAnimation["weapons_leaving"].speed;
				GameObject[] tmpObjects = (GameObject[])optionalData;
				GameObject tmpRemoveModel = tmpObjects[0];
				GameObject tmpShowModel = tmpObjects[1];
				if(curSpeed == 1)
				{
					
					// After the forward run, the old model returns under the ship hidden, the new
					// one appears, and the clip plays backward from its end to bring it in.
					tmpRemoveModel.transform.parent = shipParentObject.transform;
					tmpRemoveModel.SetActive(false);
					tmpShowModel.SetActive(true);
					modelsAnimation["weapons_leaving"].time = modelsAnimation["weapons_leaving"].length; // set the start position to the end of leving animation
					modelsAnimation["weapons_leaving"].speed = -1; // play the leavingTime from end of animaation to 0
					modelsAnimation.Play("weapons_leaving");
					StartCoroutine(checkForAnimationEnd(shipParentObject,"weapons_leaving",optionalData));
				}
				else if(curSpeed == -1)
				{
					// After the backward run, speed and time return to forward defaults so the
					// next change starts cleanly.
					modelsAnimation["weapons_leaving"].speed = 1;
					modelsAnimation["weapons_leaving"].time = 0;

					GameObject tmpParticleParent = null;
					GameObject tmpParticleParent2 = null;
					findChildrenRecursive(tmpShowModel, "sparklesL",ref tmpParticleParent);
					findChildrenRecursive(tmpShowModel, "sparklesR",ref tmpParticleParent2);
					if(tmpParticleParent != null)
					{
							disassembleSparkleParticlesGO[0].transform.position = tmpParticleParent.transform.position;
							disassembleSparkleParticlesGO[1].transform.position = tmpParticleParent2.transform.position;
							disassembleSparkleParticles[0].Play();
							disassembleSparkleParticles[1].Play();
					}
					startShakeOfShip(4,6);
					tmpShowModel.transform.parent = shipParentObject.transform;
		        }
			}
			else if(optionalData.GetType() == typeof(GameObject))
			{
				float curSpeed = modelsAnimation["weapons_leaving"].speed;
				GameObject tmpModel = (GameObject)optionalData;
							
				if(curSpeed == 1)
				{
					
				    tmpModel.SetActive(true);
					modelsAnimation["weapons_leaving"].time = modelsAnimation["weapons_leaving"].length; // set the start position to the end of leving animation
					modelsAnimation["weapons_leaving"].speed = -1; // play the leavingTime from end of animaation to 0
					modelsAnimation.Play("weapons_leaving");
					StartCoroutine(checkForAnimationEnd(shipParentObject,"weapons_leaving",optionalData));
				}
				else if(curSpeed == -1)
				{
					modelsAnimation["weapons_leaving"].speed = 1;
					modelsAnimation["weapons_leaving"].time = 0;
					GameObject tmpParticleParent = null;
					GameObject tmpParticleParent2 = null;
					findChildrenRecursive(tmpModel, "sparklesL",ref tmpParticleParent);
					findChildrenRecursive(tmpModel, "sparklesR",ref tmpParticleParent2);
					if(tmpParticleParent != null)
					{
							disassembleSparkleParticlesGO[0].transform.position = tmpParticleParent.transform.position;
							disassembleSparkleParticlesGO[1].transform.position = tmpParticleParent2.transform.position;
							disassembleSparkleParticles[0].Play();
							disassembleSparkleParticles[1].Play();
					}
					startShakeOfShip(4,6);
					tmpModel.transform.parent = shipParentObject.transform;
		        }
			}

		}
		else if(optionalData == null)
		{
			if(clipName.Equals("ui_shop_opening"))
			{
				doStartFirstScroll();
			}
		}
		else if(optionalData.GetType() == typeof(InventoryItem))
		{
			InventoryItem itemThatWasChanged = (InventoryItem)optionalData;
		}
		else if(optionalData.GetType() == typeof(GameObject) || optionalData.GetType() == typeof(GameObject[]))
		{
			float curSpeed = modelsAnimation["armor_arriving"].speed;
			bool tmpPlayAnim = false;
			
			GameObject tmpRemoveObject = null;
			GameObject tmpModelParent = null;
			
			if(optionalData.GetType() == typeof(GameObject))
			{
				tmpModelParent = (GameObject)optionalData;
			}
			else
			{
				GameObject[] tmpObjects = (GameObject[])optionalData;
				tmpRemoveObject = tmpObjects[0];
				tmpModelParent = tmpObjects[1];
				tmpPlayAnim = true;
			}
			if(tmpPlayAnim)
			{
				// With an old motor found, the swap happens at once and no reverse play follows.
				if(tmpRemoveObject != null)
				{
					tmpRemoveObject.SetActive(false);
					tmpModelParent.SetActive(true);
				}
				else if(curSpeed == 1)
				{
					tmpModelParent.SetActive(true);
					
					modelsAnimation["armor_arriving"].time = modelsAnimation["armor_arriving"].length; // set the start position to the end of leving animation
					
					modelsAnimation["armor_arriving"].speed = -1; // play the leavingTime from end of animaation to 0
					
					// The model moves under the arriving parent, offset by that parent's local
					// position, before the backward run.
					tmpModelParent.transform.parent = leavingArmorAnimationParent.transform;
					tmpModelParent.transform.localPosition = tmpModelParent.transform.localPosition + leavingArmorAnimationParent.transform.localPosition;
					modelsAnimation.Play("armor_arriving");
					StartCoroutine(checkForAnimationEnd(shipParentObject,"armor_arriving",optionalData));
				}
					else
					{
						modelsAnimation["armor_arriving"].speed = 1;
						modelsAnimation["armor_arriving"].time = 0;

						GameObject tmpParticleParent = null;
						GameObject tmpParticleParent2 = null;
						findChildrenRecursive(tmpModelParent, "sparklesL",ref tmpParticleParent);
						findChildrenRecursive(tmpModelParent, "sparklesR",ref tmpParticleParent2);
						if(tmpParticleParent != null)
						{
								disassembleSparkleParticlesGO[0].transform.position = tmpParticleParent.transform.position;
								disassembleSparkleParticlesGO[1].transform.position = tmpParticleParent2.transform.position;
								disassembleSparkleParticles[0].Play();
								disassembleSparkleParticles[1].Play();
						}
						startShakeOfShip(4,6);
						tmpModelParent.transform.parent = shipParentObject.transform;
					}
			}
			else if(curSpeed == 1)
			{
				if(tmpRemoveObject != null)
				{
					tmpRemoveObject.SetActive(false);
				}
				tmpModelParent.SetActive(true);
				
				modelsAnimation["armor_arriving"].time = modelsAnimation["armor_arriving"].length; // set the start position to the end of leving animation
				
				modelsAnimation["armor_arriving"].speed = -1; // play the leavingTime from end of animaation to 0
				
				tmpModelParent.transform.parent = leavingArmorAnimationParent.transform;
				tmpModelParent.transform.localPosition = tmpModelParent.transform.localPosition + leavingArmorAnimationParent.transform.localPosition;
				modelsAnimation.Play("armor_arriving");
				StartCoroutine(checkForAnimationEnd(shipParentObject,"armor_arriving",optionalData));
			}
			else if(curSpeed == -1)
			{
				modelsAnimation["armor_arriving"].speed = 1;
				modelsAnimation["armor_arriving"].time = 0;

				
				GameObject tmpParticleParent = null;
				GameObject tmpParticleParent2 = null;
				findChildrenRecursive(tmpModelParent, "sparklesL",ref tmpParticleParent);
				findChildrenRecursive(tmpModelParent, "sparklesR",ref tmpParticleParent2);
				if(tmpParticleParent != null)
				{
						disassembleSparkleParticlesGO[0].transform.position = tmpParticleParent.transform.position;
						disassembleSparkleParticlesGO[1].transform.position = tmpParticleParent2.transform.position;
						disassembleSparkleParticles[0].Play();
						disassembleSparkleParticles[1].Play();
				}
				startShakeOfShip(4,6);
				tmpModelParent.transform.parent = shipParentObject.transform;
			}
		}


		// Reselecting after every stage refreshes the stat preview, outlines and camera for the
		// changed models.
		selectItem(selectedItem,false);
	}

	/// <summary>
	/// Polls every 0.01 seconds until the clip stops. The first check runs as soon as the coroutine
	/// starts, so the clip must already be playing or the handler fires at once.
	/// </summary>
	private IEnumerator checkForAnimationEnd(GameObject animationParentObject,string clipName, object optionalData)
	{
		while(animationParentObject.GetComponent<Animation>().IsPlaying(clipName))
		{
			yield return new WaitForSeconds(0.01f);
		}
		animationFinished(
			animationParentObject,clipName,optionalData);
	}

	/// <summary>
	/// Starting amplitude is random between the two bounds; callers here pass 4 and 6. Update then
	/// decays it.
	/// </summary>
	private void startShakeOfShip(float minIntensity, float _shakeIntensity)
	{
		maxShaking = UnityEngine.Random.Range(minIntensity,_shakeIntensity);
		shakeIntensity = _shakeIntensity;
		shaking = true;
	}

	/// <summary>
	/// Adds every descendant of obj to output in pre-order, parents before their children.
	/// </summary>
	public static void findAllChildrenRecursive(GameObject obj, List<GameObject> output)
	{
		foreach(Transform child in obj.transform)
		{
			output.Add(child.gameObject);
			if(child.childCount > 0)
			{
				findAllChildrenRecursive(child.gameObject,output);
			}
		}
	}

	/// <summary>
	/// Projected damage over the first two inventory arrays. The selected item counts its
	/// next-level value if its level is purchased, else its current value. Other purchased items
	/// count their current value. Example: selected purchased item at 12 next level, plus another
	/// purchased item at 5, gives DPS(12) + DPS(5).
	/// </summary>
	public int getUpgradeDmg(ShopListItem item)
	{
		int dmgSum = 0;
		InventoryItem selectedInvItem = item.getItemData();
		for(int categoryIndex = 0; categoryIndex < 2; categoryIndex++)
		{
			InventoryItem[] tmpInvItems = X.i.inventoryItems[categoryIndex];
			for(int i = 0; i < tmpInvItems.Length; i++)
			{
				if(tmpInvItems[i] == selectedInvItem)
				{
					if(selectedInvItem.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
					{
						dmgSum += X.convertDMGtoDPS(selectedInvItem.getUpgradeStatValue(Stats.WeaponPrimaryDmg),selectedInvItem.getEquipItem());
					}
					else
					{
						dmgSum += X.convertDMGtoDPS(selectedInvItem.getStatValue(Stats.WeaponPrimaryDmg),selectedInvItem.getEquipItem());
					}
				}
				else if(tmpInvItems[i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
				{
					dmgSum += X.convertDMGtoDPS(tmpInvItems[i].getStatValue(Stats.WeaponPrimaryDmg),tmpInvItems[i].getEquipItem());
				}
			}
		}
		return dmgSum;
	}

	/// <summary>
	/// Projected speed is torque minus weight, using the first engine item. If it is the selected
	/// item, its next-level or base torque applies with current weight; otherwise its torque
	/// applies with the projected weight from getUpgradeWeight.
	/// </summary>
	public int getUpgradeSpeed(ShopListItem item)
	{
		int maxSpeed = X.i.getMaxSpeed();
		int torque = 0;
		int weight = 0;
		InventoryItem engineItem = X.i.inventoryItems[(int)X.InventoryItemType.Engine][0];
		if(engineItem == item.getItemData())
		{
			if(item.getItemData().stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
			{
				torque += item.getItemData().getUpgradeStatValue(Stats.EngineTorque);
			}
			else
			{
				torque += item.getItemData().getStatValue(Stats.EngineTorque);
			}
			weight = X.i.getCurrentWeight();
		}
		else
		{
			torque = engineItem.getStatValue(Stats.EngineTorque);
			weight = getUpgradeWeight(item);
		}
		return torque - weight;
	}

	/// <summary>
	/// Sums weapon, armor and shield weights by the same rule: the selected item counts its
	/// next-level value when purchased, else its current value, and other items count only if
	/// purchased.
	/// </summary>
	public int getUpgradeWeight(ShopListItem item)
	{
		int weightSum = 0;
		InventoryItem selectedInvItem = item.getItemData();
		bool selectedPurchased = selectedInvItem.stateOfCurrentLevelHasFlag(ItemShopState.Purchased);

		foreach(int categoryIndex in new int[]{(int)X.InventoryItemType.WeaponPrimary,(int)X.InventoryItemType.WeaponSecondary})
		{
			InventoryItem[] tmpInvItems = X.i.inventoryItems[categoryIndex];
			for(int i = 0; i < tmpInvItems.Length; i++)
			{
				if(tmpInvItems[i] == selectedInvItem)
				{
					weightSum += selectedPurchased ? selectedInvItem.getUpgradeStatValue(Stats.WeaponPrimaryWeight) : selectedInvItem.getStatValue(Stats.WeaponPrimaryWeight);
				}
				else if(tmpInvItems[i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
				{
					weightSum += tmpInvItems[i].getStatValue(Stats.WeaponPrimaryWeight);
				}
			}
		}

		InventoryItem[] armorItems = X.i.inventoryItems[(int)X.InventoryItemType.Armor];
		for(int i = 0; i < armorItems.Length; i++)
		{
			if(armorItems[i] == selectedInvItem)
			{
				weightSum += selectedPurchased ? selectedInvItem.getUpgradeStatValue(Stats.ArmorWeight) : selectedInvItem.getStatValue(Stats.ArmorWeight);
			}
			else if(armorItems[i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
			{
				weightSum += armorItems[i].getStatValue(Stats.ArmorWeight);
			}
		}

		InventoryItem[] shieldItems = X.i.inventoryItems[(int)X.InventoryItemType.Shield];
		for(int i = 0; i < shieldItems.Length; i++)
		{
			if(shieldItems[i] == selectedInvItem)
			{
				weightSum += selectedPurchased ? selectedInvItem.getUpgradeStatValue(Stats.ShieldWeight) : selectedInvItem.getStatValue(Stats.ShieldWeight);
			}
			else if(shieldItems[i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
			{
				weightSum += shieldItems[i].getStatValue(Stats.ShieldWeight);
			}
		}
		return weightSum;
	}

	/// <summary>
	/// Projected defense is armor plus shield defense, counted by the same
	/// selected-versus-purchased rule as getUpgradeWeight.
	/// </summary>
	public int getUpgradeArmor(ShopListItem item)
	{
		int armorSum = 0;
		InventoryItem selectedInvItem = item.getItemData();
		bool selectedPurchased = selectedInvItem.stateOfCurrentLevelHasFlag(ItemShopState.Purchased);

		InventoryItem[] armorItems = X.i.inventoryItems[(int)X.InventoryItemType.Armor];
		for(int i = 0; i < armorItems.Length; i++)
		{
			if(armorItems[i] == selectedInvItem)
			{
				armorSum += selectedPurchased ? selectedInvItem.getUpgradeStatValue(Stats.ArmorDefense) : selectedInvItem.getStatValue(Stats.ArmorDefense);
			}
			else if(armorItems[i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
			{
				armorSum += armorItems[i].getStatValue(Stats.ArmorDefense);
			}
		}

		InventoryItem[] shieldItems = X.i.inventoryItems[(int)X.InventoryItemType.Shield];
		for(int i = 0; i < shieldItems.Length; i++)
		{
			if(shieldItems[i] == selectedInvItem)
			{
				armorSum += selectedPurchased ? selectedInvItem.getUpgradeStatValue(Stats.ShieldDefense) : selectedInvItem.getStatValue(Stats.ShieldDefense);
			}
			else if(shieldItems[i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
			{
				armorSum += shieldItems[i].getStatValue(Stats.ShieldDefense);
			}
		}
		return armorSum;
	}

		/// <summary>
		/// Handing offer creation to hangarScript.
		/// </summary>
		public void SpecialOfferClicked()
		{
			hangarScript.instance.CreateOffer();
		}
	}
