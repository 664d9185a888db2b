/*
 * Models one purchasable shop item with a chain of levels, split into main levels and smaller
 * progress steps, along with its prices, per-level stats, per-level shop state flags, icons and an
 * optional hangar skin. The constructor sizes these arrays and registers the item in a static map
 * keyed by its equip type, and the save/load accessors later restore level, progress, equipped
 * flag and states. Purchases flow through buyBaseLevel and upgradeProggress, which update the
 * flags and drive the attached ShopListItem. Items can be linked so that one item's upgrade
 * switches the other's icon through itemDidUpgrade, and equipping a skin retextures the hangar
 * model.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable()] 
public class InventoryItem : InventoryItemDelegate
{
    /// <summary>
    /// Parameterless constructor, called only by getDummyInventoryItem; every field keeps its
    /// initializer, so level stays -1 and the arrays stay null until set.
    /// </summary>
    private InventoryItem()
    {
    }
	
	public string title { get; set; }
	/// <summary>
	/// One flag set per overall level, indexed by getCurrentOverallLevel; the constructor sizes it
	/// to levels.
	/// </summary>
	private ItemShopState[] shopStates;
	private X.InventoryItemType type;
	[HideInInspector]
	public X.EquipItem equipItem;
	private int[] priceInCredits;
	private string[] levelTexts;
	private string levelTextsPrefix;
	/// <summary>
	/// Indexed first by the Stats enum value and then by overall level, so stats[(int)s][i] is stat
	/// s at overall level i.
	/// </summary>
	private int[][] stats;
	/// <summary>
	/// Main level index; the field starts at -1, which a dummy item keeps until restored, while the
	/// public constructor sets 0.
	/// </summary>
	private int level = -1;
	/// <summary>
	/// Step within the current main level, from 0 to levelProgressParts - 1.
	/// </summary>
	private int levelProgress;
	public int levels;
	private bool upgradeable;
	[NonSerialized]
	private UpgradeDelegate _delegate;
	/// <summary>
	/// Number of progress steps per main level; the constructor drops it to 1 for skins and coin
	/// packs, and setPremium does the same.
	/// </summary>
	public int levelProgressParts = 5;
	[NonSerialized]
	private ShopListItem shopListItemParentObject;
	private string[] icons;
	private string model_prefix;

	private string shopCategoryName;
	private int orderInShop;

	/// <summary>
	/// Stat that getPrimaryStatValue reports, chosen by item type in the constructor.
	/// </summary>
	private Stats currentPrimaryStat;

    /// <summary>
    /// Shared registry from equip type to the last item created for it; reloadEquipped walks it.
    /// </summary>
    public static Dictionary<X.EquipItem, InventoryItem> equipToInventoryItems = new Dictionary<X.EquipItem, InventoryItem>();
	// pre All equip groups
	public static Dictionary<string, InventoryItem>currentSelectedInEquipGroup = new Dictionary<string, InventoryItem>();
	// pre equip groups classifications of InventoryItems (names of group is stored in InventoryItem)
	public static Dictionary<string, List<InventoryItem>> inventoryItemsWithGroup = new Dictionary<string, List<InventoryItem>>();
	
	/// <summary>
	/// Empty means no equip group; setEquipGroupID compares it against emptyString.
	/// </summary>
	private string equipGroupID = string.Empty;
    private InventoryItem relativeIconsItem;
    private InventoryItemDelegate inventoryItemDelegate;

    // texturing skins
    private string skinTextureSuffix = string.Empty;
    private string emptyString = string.Empty;
	
	/// <summary>
	/// Texture name prefixes; a skin texture is loaded from "skins/" + prefix + skin suffix.
	/// </summary>
	private static string uvCabin2Prefix = "UV cabin2";
	private static string armorPrefix = "ARMOR";
	private static string motorArmorPrefix = "MOTORARMOR";
	private static string motorIPrefix = "UV motor I";
	private static string motorIIPrefix = "UV motor II";
	private static string motorIIIPrefix = "UV motor III";
	private static string uvSmallWing2Prefix = "UV small wing2";
	private static string wing2Prefix = "wing2";
	
    /// <summary>
    /// Suffix of the skin currently equipped, shared by all items and compared by reloadEquipped.
    /// </summary>
    public static string equippedSkin = string.Empty;

    public InventoryItem(string titleLocalizationID, X.InventoryItemType type, int numberOfLevels, string theModelPrefix, X.EquipItem equipItemType, string theShopCategoryName, string levelTextsPrefix, int theOrderInShop)
    {
        this.titleLocalizationID = titleLocalizationID;
        title = LocalizationManager.i.GetText(titleLocalizationID);

        this.type = type;
		this.levelTextsPrefix = levelTextsPrefix;
        // A negative level count still gets a one-entry price array; zero levels give an empty
        // one.
        priceInCredits = new int[numberOfLevels >= 0 ? numberOfLevels : 1];

        equipItem = equipItemType;
        shopCategoryName = theShopCategoryName;
        orderInShop = theOrderInShop;

        // Every stat row starts as numberOfLevels zeros, so getStatValue works before
        // setUpgradeStats fills a row; with zero or fewer levels stats stays null.
        if (stats == null && numberOfLevels > 0)
        {
            stats = new int[Enum.GetNames(typeof(Stats)).Length][];
            for (var k = 0; k < Enum.GetNames(typeof(Stats)).Length; k++) {
				stats[k] = new int[numberOfLevels];
				for (var l = 0; l < numberOfLevels; l++) {
					stats[k][l] = 0;
				}
			}
        }
		
		// Skins, the coin doubler and coin packs have no sub-steps, so each of their levels is a
		// whole main level.
		switch (equipItemType) {
            case X.EquipItem.CoinDoubler:
			case X.EquipItem.Skin_Black:
			case X.EquipItem.Skin_Blue:
			case X.EquipItem.Skin_DigitalCamo:
			case X.EquipItem.Skin_Draco:
			case X.EquipItem.Skin_Fire:
			case X.EquipItem.Skin_Green:
			case X.EquipItem.Skin_Dallefen:
			case X.EquipItem.Skin_Orange:
			case X.EquipItem.Skin_Red:
			case X.EquipItem.Skin_ToxicFire:
			case X.EquipItem.Skin_Violet:
			case X.EquipItem.Skin_White:
			case X.EquipItem.Skin_Yellow:
            case X.EquipItem.Skin_Base:
            case X.EquipItem.Skin_Skull_Alien:
            case X.EquipItem.Skin_Skull_Ram:
            case X.EquipItem.Skin_Skull_Human:
			case X.EquipItem.Coins_3000:
			case X.EquipItem.Coins_7000:
			case X.EquipItem.Coins_25000:
			case X.EquipItem.Coins_70000:
				levelProgressParts = 1;
				break;
			default:
				break;
		}

        // Only items with two or more levels count as upgradeable.
        upgradeable = numberOfLevels > 1;
        levels = numberOfLevels;
        // levelProgressParts must be settled by the switch above before this runs, because
        // getNumberOfMainUpgrades divides by it: 3 levels with the default 5 parts give 0 level
        // texts, while a skin with parts set to 1 gets 3.
        levelTexts = new string[getNumberOfMainUpgrades()];
        for (var j = 0; j < getNumberOfMainUpgrades(); j++) {
            levelTexts[j] = LocalizationManager.i.GetText(levelTextsPrefix + "" + (j + 1));
        }

		// One entry per overall level, so the length matches levels rather than the number of main
		// levels.
		shopStates = new ItemShopState[levels];

        level = 0;
        levelProgress = 0;

        model_prefix = theModelPrefix;
		if (model_prefix == null) {
			Debug.LogWarning("typ: " + type + " ma model_prefix NULL");
		}

        // Registering here overwrites any earlier item with the same equip type.
        loadEquipToInventoryItems(equipItemType);

		// Types outside these five keep the zero value of Stats as their primary stat.
		switch (type) {
		case X.InventoryItemType.WeaponPrimary:
			currentPrimaryStat = Stats.WeaponPrimaryDmg;
			break;
		case X.InventoryItemType.Armor:
			currentPrimaryStat = Stats.ArmorDefense;
			break;
		case X.InventoryItemType.Mods:
			currentPrimaryStat = Stats.MagnetStrength;
			break;
		case X.InventoryItemType.Engine:
			currentPrimaryStat = Stats.EngineTorque;
			break;
		case X.InventoryItemType.Shield:
			currentPrimaryStat = Stats.ShieldDefense;
			break;
		}
	}

	private string titleLocalizationID;
    #region Save & Load

    public static InventoryItem getDummyInventoryItem(){
        return new InventoryItem();
    }

	public int saveLoad_getLevel(){
        return level;
        
    }

    public void saveLoad_setLevel(int val){
		level = val;
    }

    public bool saveLoad_getEquipped(){
        return isEquipped();
        
    }

    /// <summary>
    /// Unlike setEquipped, this only records the flag and the shared skin suffix; hangar textures
    /// and the list button are left alone until reloadEquipped runs.
    /// </summary>
    public void saveLoad_setEquipped(bool val){
        equipped = val;
        if (val) {
            InventoryItem.equippedSkin = this.skinTextureSuffix;
        }
    }


    public int saveLoad_getLevelProgress(){
        return levelProgress;
        
    }

    public void saveLoad_setLevelProgress(int val){
        levelProgress = val;
        
    }

    public ItemShopState[] saveLoad_getShopStates(){
        return shopStates;
        
    }

    public void saveLoad_setShopStates(ItemShopState[] val){
        shopStates = val;
        
    }
    #endregion

    /// <summary>
    /// Rereads the title and each level text after a language change; level texts are keyed by
    /// levelTextsPrefix plus a 1-based index, so the first main level uses prefix + "1".
    /// </summary>
    public void reloadLocalizations (){
        title = LocalizationManager.i.GetText(titleLocalizationID);

        for (var j = 0; j < getNumberOfMainUpgrades(); j++) {
            levelTexts[j] = LocalizationManager.i.GetText(levelTextsPrefix + "" + (j + 1));
        }

    }

    /// <summary>
    /// TryGetValue only chooses between the indexer and Add; either way this item ends up as the
    /// entry for the key.
    /// </summary>
    public void loadEquipToInventoryItems (X.EquipItem equipItemType){
        InventoryItem returned = null;
        bool found = InventoryItem.equipToInventoryItems.TryGetValue(equipItemType, out returned);
        if (found){
            InventoryItem.equipToInventoryItems[equipItemType] = this;
        }else{
            InventoryItem.equipToInventoryItems.Add(equipItemType, this);
        }

    }

    /// <summary>
    /// Reapplies the saved skin after loading: every equippable item whose suffix matches
    /// equippedSkin gets setEquipped(true), which needs its ShopListItem and the hangar instance to
    /// exist. Items sharing a suffix are all marked equipped.
    /// </summary>
    public static void reloadEquipped(){
        foreach(KeyValuePair<X.EquipItem, InventoryItem> kvp in InventoryItem.equipToInventoryItems){
            if (kvp.Value.isEquippable() && kvp.Value.getSkinTextureSuffix().Equals(InventoryItem.equippedSkin)){
                kvp.Value.setEquipped(true);
            }
        }
    }
	
	public void setEquipItem(X.EquipItem ei) {
		equipItem = ei;
	}
	
	public X.EquipItem getEquipItem() {
		return equipItem;
	}
	
	public int getShopOrder() {
		return orderInShop;
	}
	
	public string getShopCategoryPrefix() {
		return shopCategoryName;
	}
	
	/// <summary>
	/// Integer division: 15 levels with 5 parts give 3 main upgrades, and any remainder is dropped.
	/// </summary>
	public int getNumberOfMainUpgrades() {
		return levels / levelProgressParts;
	}
	
	public void setDelegate(UpgradeDelegate theDelegate) {
		_delegate = theDelegate;
	}
	
	public string getModelParentPrefix() {
		return model_prefix;
	}

    public X.InventoryItemType getType() {
        return type;
    }

    public void setIcons(params string[] sprites) {
        icons = sprites;
    }

    public bool isEquipGroupIDEmpty() {
        return equipGroupID.Equals(emptyString);	
    }

    /// <summary>
    /// Stores the ID, then adds this item to the group's list, creating the list on first use; an
    /// empty ID adds nothing and a repeat add only logs an error.
    /// </summary>
    public void setEquipGroupID(string _id) {
        equipGroupID = _id;
        if (!isEquipGroupIDEmpty()) {
            if (!inventoryItemsWithGroup.ContainsKey(equipGroupID) ) {
				List<InventoryItem> tempList = new List<InventoryItem>();
				tempList.Add(this);
				inventoryItemsWithGroup.Add(equipGroupID, tempList);
            }else if (!inventoryItemsWithGroup[equipGroupID].Contains(this)) {
                inventoryItemsWithGroup[equipGroupID].Add(this);
            }
            else {
                Debug.LogError("Equip InventoryItem with group uz obsahuje tento InventoryItem!");
            }
        }

    }

    public string getEquipGroupID() {
        return equipGroupID;
    }

    private bool equipped = false;

    /// <summary>
    /// Equipping makes this item's suffix the shared equippedSkin and retextures the hangar model;
    /// unequipping leaves the textures as they are. Both paths relabel the list button, so
    /// shopListItemParentObject must be set first.
    /// </summary>
    public void setEquipped(bool val) {
        equipped = val;
        if (equipped) {
            InventoryItem.equippedSkin = this.skinTextureSuffix;
			
			hangarScript theInstance = hangarScript.instance;
			
			//cabine
			bool isSkullSkin = this.skinTextureSuffix.Equals("_alien") || this.skinTextureSuffix.Equals("_devilram") || this.skinTextureSuffix.Equals("_human");
			string suffix = this.skinTextureSuffix;
			Color theColor;
			// Parts get a lighter 0.75 gray tint for the base skin with no suffix, and 0.5 gray
			// for any other skin.
			if (suffix.Equals(string.Empty)){
				theColor = new Color(0.75f, 0.75f, 0.75f);
			}else{
				theColor = new Color(0.5f, 0.5f, 0.5f);
			}
			theInstance.uvCabin2MeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.uvCabin2Prefix + suffix));
			theInstance.uvCabin2MeshRend.materials[0].SetColor("_Color", theColor);
			//wings
			foreach(MeshRenderer meRend in theInstance.uvSmallWing2MeshRends){
				meRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.uvSmallWing2Prefix + suffix));
				meRend.materials[0].SetColor("_Color", theColor);
			}
			//cover
			int cnt = 0;
			foreach(MeshRenderer meRend in theInstance.armorMeshRends){
				// The third armor renderer carries the cover on its second material slot, so slot
				// 1 is textured there instead of slot 0.
				if ( cnt == 2) { // cover
					meRend.materials[1].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.armorPrefix + suffix));
					meRend.materials[1].SetColor("_Color", theColor);
				}else{
					meRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.armorPrefix + suffix));
					meRend.materials[0].SetColor("_Color", theColor);
				}
				
				cnt++;
			}
			
			//motorBackCover
			if (isSkullSkin) {
				suffix = "_black";
			}
			foreach(MeshRenderer meRend in theInstance.motorArmorMeshRends){
				meRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorArmorPrefix + suffix));
				meRend.materials[0].SetColor("_Color", theColor);
			}
			//motorArmorMeshRend
			theInstance.uvMotorIMeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorIPrefix + suffix));
			theInstance.uvMotorIIMeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorIIPrefix + suffix));
			theInstance.uvMotorIIIMeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorIIIPrefix + suffix));
			theInstance.uvMotorIMeshRend.materials[0].SetColor("_Color", theColor);
			theInstance.uvMotorIIMeshRend.materials[0].SetColor("_Color", theColor);
			theInstance.uvMotorIIIMeshRend.materials[0].SetColor("_Color", theColor);
			//wing2
			theInstance.wing2MeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.wing2Prefix + suffix));
			theInstance.wing2MeshRend.materials[0].SetColor("_Color", theColor);
        }

		if (equipped) {
			shopListItemParentObject.setUpgradeButtonText(LocalizationManager.i.GetText(LString.EQUIPPED));
		}else{
			shopListItemParentObject.setUpgradeButtonText(LocalizationManager.i.GetText(LString.EQUIP));
		}
    }
	
	/// <summary>
	/// Applies the same hangar retexturing as setEquipped without changing the equipped flag,
	/// equippedSkin or the button text.
	/// </summary>
	public void setPreview() {
			
			hangarScript theInstance = hangarScript.instance;
			
			//cabine
			bool isSkullSkin = this.skinTextureSuffix.Equals("_alien") || this.skinTextureSuffix.Equals("_devilram") || this.skinTextureSuffix.Equals("_human");
			string suffix = this.skinTextureSuffix;
			Color theColor;
			if (suffix.Equals(string.Empty)){
				theColor = new Color(0.75f, 0.75f, 0.75f);
			}else{
				theColor = new Color(0.5f, 0.5f, 0.5f);
			}
			theInstance.uvCabin2MeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.uvCabin2Prefix + suffix));
			theInstance.uvCabin2MeshRend.materials[0].SetColor("_Color", theColor);
			//wings
			foreach(MeshRenderer meRend in theInstance.uvSmallWing2MeshRends){
				meRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.uvSmallWing2Prefix + suffix));
				meRend.materials[0].SetColor("_Color", theColor);
			}
			//cover
			int cnt = 0;
			foreach(MeshRenderer meRend in theInstance.armorMeshRends){
				if ( cnt == 2) { // cover
					meRend.materials[1].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.armorPrefix + suffix));
					meRend.materials[1].SetColor("_Color", theColor);
				}else{
					meRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.armorPrefix + suffix));
					meRend.materials[0].SetColor("_Color", theColor);
				}
				
				cnt++;
			}
			
			//motorBackCover
			if (isSkullSkin) {
				suffix = "_black";
			}
			foreach(MeshRenderer meRend in theInstance.motorArmorMeshRends){
				meRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorArmorPrefix + suffix));
				meRend.materials[0].SetColor("_Color", theColor);
			}
			//motorArmorMeshRend
			theInstance.uvMotorIMeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorIPrefix + suffix));
			theInstance.uvMotorIIMeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorIIPrefix + suffix));
			theInstance.uvMotorIIIMeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.motorIIIPrefix + suffix));
			theInstance.uvMotorIMeshRend.materials[0].SetColor("_Color", theColor);
			theInstance.uvMotorIIMeshRend.materials[0].SetColor("_Color", theColor);
			theInstance.uvMotorIIIMeshRend.materials[0].SetColor("_Color", theColor);
			//wing2
			theInstance.wing2MeshRend.materials[0].SetTexture("_MainTex", (Texture)Resources.Load("skins/" + InventoryItem.wing2Prefix + suffix));
			theInstance.wing2MeshRend.materials[0].SetColor("_Color", theColor);
        }

    public bool isEquipped() {
        return equipped;
    }

	private bool equippable = false;
	
	public void setEquippable(bool val) {
		equippable = val;
	}
	
	public bool isEquippable() {
		return equippable;
	}

    private bool equippedByDefault = false;
	
	public void setEquippedByDefault(bool val) {
		equippedByDefault = val;
	}
	
	public bool isEquippedByDefault() {
		return equippedByDefault;
	}

    public void setSkinTextureSuffix(string suffix) {
        skinTextureSuffix = suffix;
    }

    public string getSkinTextureSuffix(){
        return skinTextureSuffix;
    }
    
    /// <summary>
    /// Links both ways: this item reads its icon level from relativeItem, and relativeItem reports
    /// its upgrades back to this item through itemDidUpgrade.
    /// </summary>
    public void setRelativeIconsForItem (InventoryItem relativeItem) {
        relativeIconsItem = relativeItem;
        relativeItem.inventoryItemDelegate = this;
    }

    public bool hasRelativeIconsItem(){
        if (relativeIconsItem != null){
            return true;
        }else{
            return false;
        }
    }

    /// <summary>
    /// Non-equippable items are drawn in grayscale; the icon index is the linked item's level when
    /// a link is set, otherwise this item's own level.
    /// </summary>
    public void refreshIcons(){
		// ak je equipItem skin, tak nastavit aj gray scale.
		bool grayScale = !equippable;
		
        if (hasRelativeIconsItem()){
            if (icons != null){
				shopListItemParentObject.setIcon(icons[getCurrentVisualLevel()], true, grayScale);
            }
        }else{
            if (icons != null){
				shopListItemParentObject.setIcon(icons[level], true, grayScale);
			}
        }
    }

    #region observer and parent

    public void setShopListItemParentObject(ShopListItem theObject) { 
        shopListItemParentObject = theObject;
    }

    public ShopListItem getShopListItemParentObject(){ return shopListItemParentObject; }

    #endregion
	
	public int getCurrentLevel() { return level; }
	
	/// <summary>
	/// A linked item shows the other item's main level, which is used as the icon index.
	/// </summary>
	public int getCurrentVisualLevel() { 
		if (hasRelativeIconsItem()) {
			int visLevel = relativeIconsItem.level;
			return visLevel;
		}
		
		return level;
	}
	
	/// <summary>
	/// Returns the level only when the state at the current overall level carries Purchased,
	/// otherwise -1.
	/// </summary>
	public int getCurrentLevelPurchased() { 
		if (stateOfCurrentLevelHasFlag(ItemShopState.Purchased)) {
			return level;
		}
		return -1;
	}
	
	public int getCurrentLevelProgress() { 
		return levelProgress;
	}
	
	public void setStates(params ItemShopState[] _states) {
		shopStates = _states;
	}

	private string premiumCurrency = string.Empty;

	public void setPremiumCurrency(string curr) { premiumCurrency = curr; } 
	public string getPremiumCurrency() { return premiumCurrency; }
	
	private string premiumID = string.Empty;
	private bool premiumItem =  false;
	private decimal premiumPrice;
	
	public void setPremiumID(string id) {
		premiumID = id;
	}

    public string getPremiumID(){
        return premiumID;
    }
	
	/// <summary>
	/// Premium items have no sub-steps, so parts become 1 and the level texts are rebuilt for the
	/// new main upgrade count; shopStates, prices and stats keep their sizes.
	/// </summary>
	public void setPremium(bool val) {
		premiumItem = val;
		levelProgressParts = 1;
		levelTexts = new string[getNumberOfMainUpgrades()];
		reloadLocalizations();
	}
	
	public void setPremiumPrice(decimal price) {
		premiumPrice = price;
		if (shopListItemParentObject != null ){
		shopListItemParentObject.refreshPrice();
		}
	}
	
	public decimal getPremiumPrice() { return premiumPrice; }
	
	public bool isPremium() {
		return premiumItem;
	}

	/// <summary>
	/// True only when every bit in flags is set, so passing several flags requires all of them.
	/// </summary>
	public bool stateOfCurrentLevelHasFlag(ItemShopState flags) { 
		return (shopStates[getCurrentOverallLevel()] & flags) == flags; 
	}
	
	public ItemShopState getStateOfCurrentLevel() { 
		return shopStates[getCurrentOverallLevel()];
	}
	
	/// <summary>
	/// The bound comes from priceInCredits, so an upgrade exists while the next overall level has a
	/// price entry.
	/// </summary>
	public bool stateOfUpgradeExists() {
		if (getCurrentOverallLevel() + 1 >= priceInCredits.Length) {
			return false;
		}else{
			return true;
		}
	}
	
	/// <summary>
	/// Indexes the next overall level directly, so use it only after stateOfUpgradeExists returns
	/// true.
	/// </summary>
	public bool stateOfUpgradeHasFlag(ItemShopState flags) { 
		return (shopStates[getCurrentOverallLevel() + 1] & flags) == flags; 
	}
	
	/// <summary>
	/// Returns DontExists past the last priced level instead of indexing the array.
	/// </summary>
	public ItemShopState getStateOfUpgrade() { 
		if (getCurrentOverallLevel() + 1 >= priceInCredits.Length) {
			return ItemShopState.DontExists;
		}else{
			return shopStates[getCurrentOverallLevel() + 1];
		}
	}
	
	
	/// <summary>
	/// Replaces the whole row for one stat, one value per overall level.
	/// </summary>
	public void setUpgradeStats(Stats statIdx, params int[] _stats) {
		stats[(int)statIdx] = _stats;
	}
	
	public void printUpgradeStats(Stats statIdx) {
		string statsString = string.Empty;
		for (int i = 0; i < stats[(int)statIdx].Length; i++) {
			statsString += stats[(int)statIdx][i] + ", ";
		}
		Debug.Log("upgrade stats " + statIdx +  ": " + statsString);
	}

	public int[][] getStats(){
		return stats;
	}
		
	public void setPrices(params int[] _prices) {
		priceInCredits = _prices;
	}
	
	/// <summary>
	/// Flattens main level and step into one index: level 2 and progress 3 with 5 parts give 2*5+3
	/// = 13. All price, stat and state lookups use it.
	/// </summary>
	private int getCurrentOverallLevel() {
		return level * levelProgressParts + levelProgress;	
	}
	
	/// <summary>
	/// Returns -1 when the current overall level is the last priced one.
	/// </summary>
	public int getPriceOfUpgrade() {
		if (getCurrentOverallLevel() + 1 >= priceInCredits.Length) {
			return -1;
		}else{
			return priceInCredits[getCurrentOverallLevel() + 1];
		}
	}
	
	public int getPriceOfBaseLevel() {
		return priceInCredits[0];
	}
	
	public string getCurrentLevelText() {
		return levelTexts[level];
	}
	
	private bool canBaseLevelBePurchased() {
		return getCurrentLevel() == -1;
	}
	
	public int getStatValue(Stats statIdx) {
		return stats[(int)statIdx][getCurrentOverallLevel()];
	}
	
	/// <summary>
	/// At the last overall level this returns the current value, so the shown gain is zero.
	/// </summary>
	public int getUpgradeStatValue(Stats statIdx) {
		if (getCurrentOverallLevel() + 1 >= stats[(int)statIdx].Length) {
			return stats[(int)statIdx][getCurrentOverallLevel()];
		}else{			
			return stats[(int)statIdx][getCurrentOverallLevel() + 1];
		}
	}
	
	/// <summary>
	/// An unpurchased current level reports 0 rather than its table value.
	/// </summary>
	public int getPrimaryStatValue() {
		if (getCurrentLevelPurchased() == -1) {
			return 0;
		}
		return stats[(int)currentPrimaryStat][getCurrentOverallLevel()];
	}

    public Stats getCurrentPrimaryStat() {
        return currentPrimaryStat;
    }	

	
	/// <summary>
	/// Advances one step; on the last step of a main level it calls upgrade, which moves to the
	/// next main level at step 0. With 5 parts, progress 3 becomes 4, and progress 4 rolls over to
	/// the next level. The overall level reached is then marked Purchased and the list item
	/// refreshed.
	/// </summary>
	public void upgradeProggress() { 
		if (levelProgress + 1 < levelProgressParts) {
			levelProgress = levelProgress + 1;
			
			if (_delegate != null) {
				_delegate.itemProgressUpgraded(this);
			}
			
		}else{
			upgrade();
		}
		
		
		// Runs after the level change, so it flags the level just reached.
		shopStates[getCurrentOverallLevel()] |= ItemShopState.Purchased;
		
		shopListItemParentObject.refreshMainLevelProgressGauge(true);
		shopListItemParentObject.refreshPrice();

		checkForMax();

		// Both checks are needed, because stateOfUpgradeHasFlag would index past the array at the
		// last level.
		if (stateOfUpgradeExists() && stateOfUpgradeHasFlag(ItemShopState.Locked)) {
			shopListItemParentObject.upgradeLocked();
		}
	}
	
	/// <summary>
	/// Max means the final step of the final main level: with 15 levels and 5 parts, that is level
	/// 2, progress 4, overall index 14.
	/// </summary>
	public void checkForMax() {
		if (level == (levels / levelProgressParts) - 1 && levelProgress == levelProgressParts - 1) {
			shopListItemParentObject.maxLevelReached();
		}
	}
	
	/// <summary>
	/// Marks the current overall level Purchased; passing false skips every ShopListItem call.
	/// </summary>
	public void buyBaseLevel(bool updateGraphics) {		
		if (updateGraphics) {
			shopListItemParentObject.setGraphicsToEnabled();
		}		
		
		shopStates[getCurrentOverallLevel()] |= ItemShopState.Purchased;
		
		if (updateGraphics) {
			shopListItemParentObject.refreshMainLevelProgressGauge(true);
			shopListItemParentObject.refreshPrice();
			shopListItemParentObject.refreshMainLevel(true);
			
			checkForMax();
		}
	}
	
	/// <summary>
	/// Called by upgradeProggress. At the top main level nothing changes, but the list item is
	/// still refreshed and the linked item still notified.
	/// </summary>
	private void upgrade() {
		// ak je equipItem skin, tak sa nastavi aj gray scale.
		bool grayScale = !equippable;
		if (level < (levels / levelProgressParts) - 1) {
			level = level + 1;
			levelProgress = 0;

            if (_delegate != null) {
                _delegate.itemUpgraded(this, true);
            }

            // Linked items take their icon from the other item's level through itemDidUpgrade, so
            // only unlinked ones update here.
            if (!hasRelativeIconsItem()) {
				shopListItemParentObject.setIcon(icons[level], true, grayScale);
			}
						
		}else{
			// nemoze byt nic
		}
		
		shopListItemParentObject.refreshMainLevel(true);

        if (inventoryItemDelegate != null) {
            inventoryItemDelegate.itemDidUpgrade(this);
        }
	}

    /// <summary>
    /// Reacts only to the item set through setRelativeIconsForItem. It shows the icon for that
    /// item's new level and greys out this list entry when this item's own current level is not
    /// purchased, adding ChangeGraphicsToDIsabled if it is missing. It notifies the upgrade
    /// delegate with false only when that level is purchased.
    /// </summary>
    public void itemDidUpgrade(InventoryItem theItem) {
        if (relativeIconsItem == theItem) {
            int newLevel = theItem.level;

			bool grayScale = !equippable;
			
            shopListItemParentObject.setIcon(icons[newLevel], false, grayScale);

            if (!stateOfCurrentLevelHasFlag(ItemShopState.Purchased)) {
                ChangeGraphicsToDIsabled graphicsRevert = shopListItemParentObject.GetComponent<ChangeGraphicsToDIsabled>();
                if (graphicsRevert == null) {
                    graphicsRevert = shopListItemParentObject.gameObject.AddComponent<ChangeGraphicsToDIsabled>();
                }

                graphicsRevert.changeToDisabled(shopListItemParentObject.gameObject, ChangeGraphicsToDIsabled.defaultDisabledColor, true, null);
            }

            if (_delegate != null) {
                if (getCurrentLevelPurchased() != -1) {
                    _delegate.itemUpgraded(this, false);
                }
            }

        }
    }

}
