/*
 * Drives one row of a shop list: it shows an InventoryItem's state (locked, buyable, upgradeable,
 * maxed or equippable), its price, rank icon and a tiled progress gauge, and routes the row's
 * button presses to the owning ShopScript, to IAPManager for premium items, and to X.i. Awake
 * collects and orders the gauge tiles. The first setItemData call binds the item for good and
 * records the parent, and later calls only refresh the visuals. A refresh with animation sets
 * overlay and highlight flags that Update then plays out over several frames: a fade-in, then a
 * sparkle and shake, then a fade-out. Rows share the static ShopScript.selectedItem, which decides
 * which row shows its selectors and which skin row equips or previews itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Expects a ChangeGraphicsToDIsabled component on the same GameObject and a child named "title"
/// with a tk2dTextMesh, because several methods look these up and use them without a null check.
/// </summary>
public class ShopListItem : MonoBehaviour
{
    /// <summary>
    /// Upper bound for every loop over the two tile lists. setItemData lowers it to the item's
    /// levelProgressParts when that is below 5, so it must never exceed the number of "tile_"
    /// children found in Awake.
    /// </summary>
    public int GAUGE_MAIN_LEVEL_PROGRESS_PARTS_COUNT = 5;
    /// <summary>
    /// Rate for the shake decay Lerp, and also the scale of the SmoothDamp smoothing time in the
    /// fade-in.
    /// </summary>
    private const float shakingSpeed = 4f;

    /// <summary>
    /// Assigned only on the first setItemData call; later calls keep this item even if they pass a
    /// different one.
    /// </summary>
    private InventoryItem itemData;
    private int new_main_level_progress = -1;
    private int new_dmg_level = -1;
    private int new_weight_level = -1;
    private int new_speed_level = -1;

    /// <summary>
    /// Highest overlay tile index lit since the last sparkle; startParticles places the sparkle at
    /// this tile and then resets it to -1.
    /// </summary>
    private int lastUpgradedIdx = -1;

    /// <summary>
    /// Static, so it counts across all rows: each row adds one when it first binds an item.
    /// </summary>
    public static int upgradeItemCounter = 0;

    /// <summary>
    /// Static and shared by every row, so each use first re-fetches the component from the current
    /// row's GameObject before calling it.
    /// </summary>
    private static ChangeGraphicsToDIsabled changeToDisabledScript;

    /// <summary>
    /// Set by setItemData; the click handlers and premiumPurchased call into it, so they must not
    /// run before an item is bound.
    /// </summary>
    private ShopScript parent;

    public GameObject gauge_dmg;
    public GameObject gauge_weight;
    public GameObject gauge_speed;

    public GameObject gauge_main_level;
    public GameObject gauge_main_level_overlay;

    public GameObject equipped_icon;

    public tk2dTextMesh price;
    public tk2dSprite main_icon;
    public tk2dSprite main_icon_highlighted;
    public tk2dSprite level_icon;
    public tk2dSprite level_icon_highlighted;

    public tk2dSprite vykricnik_icon;

    public tk2dSprite selector_left;
    public tk2dSprite selector_right;

    public tk2dTextMesh upgradeButtonText;
    public GameObject upgradeButton;

    public tk2dTextMesh itemDescription;

    private List<tk2dSprite> gauge_main_level_progress_parts;
    private List<tk2dSprite> gauge_main_level_progress_parts_overlay;

    private static string GAUGE_PART_DMG_ON = "upgrdII_1";
    private static string GAUGE_PART_DMG_OFF = "upgrdII_1_1";
    private static string GAUGE_PART_DMG_NEW = "upgrdII_II_1";
   
    private static string GAUGE_PART_WEIGHT_ON = "upgrdII_2";
    private static string GAUGE_PART_WEIGHT_OFF = "upgrdII_2_2";
    private static string GAUGE_PART_WEIGHT_NEW = "upgrdII_II_2";

    private static string GAUGE_PART_SPEED_ON = "upgrdII_3";
    private static string GAUGE_PART_SPEED_OFF = "upgrdII_3_3";
    private static string GAUGE_PART_SPEED_NEW = "upgrdII_II_3";

    public static int GAUGE_PARTS_COUNT = 10;

	/// <summary>
	/// Builds both tile lists and sorts them by name so that list index i matches the i-th tile on
	/// screen. Names compare as strings, so "tile_10" would sort before "tile_2"; the ordering
	/// holds only for single-digit suffixes.
	/// </summary>
	void Awake () 
    {
        gauge_main_level_progress_parts = new List<tk2dSprite>();
        fillListWithChildren(gauge_main_level, gauge_main_level_progress_parts, "tile_");

        gauge_main_level_progress_parts_overlay = new List<tk2dSprite>();
        fillListWithChildren(gauge_main_level_overlay, gauge_main_level_progress_parts_overlay, "tile_");

        gauge_main_level_progress_parts.Sort(delegate(tk2dSprite a, tk2dSprite b)
        {
            return a.name.CompareTo(b.name);
        });

        gauge_main_level_progress_parts_overlay.Sort(delegate(tk2dSprite a, tk2dSprite b)
        {
            return a.name.CompareTo(b.name);
        });

        selector_left.gameObject.SetActive(false);
        selector_right.gameObject.SetActive(false);

        upgradeButtonText.text = LocalizationManager.i.GetText(LString.UPGRADE);
	}

    /// <summary>
    /// Both highlighted icons start hidden; setMainLevel and the overlay animation turn them on,
    /// and Update hides them again when the fade-out ends.
    /// </summary>
    void Start()
    {
        level_icon_highlighted.gameObject.SetActive(false);
        main_icon_highlighted.gameObject.SetActive(false);

       
    }

    /// <summary>
    /// Both stay null until setParticleSystem is called; startParticles checks each one separately,
    /// so a row without them still animates, just without the sparkle.
    /// </summary>
    private GameObject sparkleParticlesGO = null;
    private ParticleSystem sparkleParticles = null;

    public void setParticleSystem(GameObject _sparkleParticlesGO, ParticleSystem _sparkleParticles)
    {
        sparkleParticlesGO = _sparkleParticlesGO;
        sparkleParticles = _sparkleParticles;
    }
	
    /// <summary>
    /// Does nothing until an item is bound. With showAnim true, the overlay fade runs for the tiles
    /// up to the current progress index.
    /// </summary>
    public void refreshMainLevelProgressGauge(bool showAnim)
    {
        if (itemData != null)
        {
            setCurrentMainLevelProgress(itemData.getCurrentLevelProgress(), showAnim);
        }
    }

    /// <summary>
    /// Premium items show their store price and currency; others show the credit price of the next
    /// upgrade through setPrice.
    /// </summary>
    public void refreshPrice()
    {
        if (itemData != null)
        {
            if (itemData.isPremium() == true)
            {
                price.text = itemData.getPremiumPrice() + " " + itemData.getPremiumCurrency();
            }
            else
            {
                setPrice(itemData.getPriceOfUpgrade());
            }

        }


    }

    /// <summary>
    /// At level 0 the rank is first cleared to -1 when the Available flag test passes. It is then
    /// set to 0 when the combined Available|Purchased test passes, and that second call overrides
    /// the first when both hold. Above level 0 the rank is shown directly, and anim controls the
    /// highlight.
    /// </summary>
    public void refreshMainLevel(bool anim)
    {
        if (itemData != null)
        {
            if (itemData.getCurrentLevel() == 0)
            {
                if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available))
                {
                    setMainLevel(-1, false);
                }

                if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available | ItemShopState.Purchased))
                {
                    setMainLevel(itemData.getCurrentLevel(), anim);
                }
            }
            else
            {
                setMainLevel(itemData.getCurrentLevel(), anim);
            }

            itemDescription.text = itemData.getCurrentLevelText();
        }

        
    }

    /// <summary>
    /// The item-specific setup inside the null check runs once. Everything after it (title, rank,
    /// gauge, selection, button state, N/A price, tile count) runs on every call. theItem must be
    /// non-null on the first call, because the title line and later steps dereference itemData.
    /// </summary>
    public void setItemData(InventoryItem theItem, ShopScript fromScript)
    {
        parent = fromScript;

        if (itemData == null)
        {
            itemData = theItem;
            itemData.setShopListItemParentObject(this);
            itemData.refreshIcons();
            upgradeItemCounter++;
            itemDescription.text = itemData.getCurrentLevelText();
            // Locked items, and premium items while IAPManager is not initialized, get the locked
            // presentation: disabled look, LOCKED text, gauge and rank cleared to -1.
            if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Locked) ||( itemData != null && itemData.isPremium() && IAPManager.i.isInitialized() == false))
            {
                Debug.Log("GULE 3                                             " + itemData.equipItem);
                changeToDisabledScript = this.gameObject.GetComponent<ChangeGraphicsToDIsabled>();
                if (itemData.isEquippable())
                {
                    changeToDisabledScript.changeToDisabled(this.gameObject, ChangeGraphicsToDIsabled.defaultDisabledColor, false,"render");
                }
                else
                {
                    changeToDisabledScript.changeToDisabled(this.gameObject, ChangeGraphicsToDIsabled.defaultDisabledColor, false,null);
                }
                upgradeButtonText.text = LocalizationManager.i.GetText(LString.LOCKED);
                // For a Locked state this only records -1, because setCurrentMainLevelProgress
                // returns early. In the premium-not-ready case it continues, and since no index i
                // satisfies i <= -1, every tile gets its "_off" sprite.
                setCurrentMainLevelProgress(-1, false);
                setMainLevel(-1, false);

                // The button text depends on why the row is in this branch: a premium item whose
                // IAP is not ready reads NOT_AVAILABLE, while a locked credit item keeps LOCKED
                // and shows its base price.
                if (itemData.isPremium() && IAPManager.i.isInitialized() == false)
                {
                    upgradeButtonText.text = LocalizationManager.i.GetText(LString.NOT_AVAILABLE);
                }
                else if(itemData.isPremium() == false)
                {
                    setPrice(itemData.getPriceOfBaseLevel());
                }
                gauge_main_level_overlay.SetActive(false);
            }
            else if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && !itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased) )
            {
                // The four coin-pack items keep their normal look while buyable; every other
                // buyable item is drawn with the disabled look until purchased.
                if(itemData.equipItem != X.EquipItem.Coins_3000 &&
                    itemData.equipItem != X.EquipItem.Coins_7000 &&
                    itemData.equipItem != X.EquipItem.Coins_25000 &&
                    itemData.equipItem != X.EquipItem.Coins_70000)
                {
                    changeToDisabledScript = this.gameObject.GetComponent<ChangeGraphicsToDIsabled>();
                    if (itemData.isEquippable())
                    {
                        changeToDisabledScript.changeToDisabled(this.gameObject, ChangeGraphicsToDIsabled.defaultDisabledColor, true,"render");
                    }
                    else
                    {
                        changeToDisabledScript.changeToDisabled(this.gameObject, ChangeGraphicsToDIsabled.defaultDisabledColor, true,null);
                    }
                    
                }

                upgradeButtonText.text = LocalizationManager.i.GetText(LString.BUY);
                setCurrentMainLevelProgress(-1, false);
                setMainLevel(-1, false);
                setPrice(itemData.getPriceOfBaseLevel());
                gauge_main_level_overlay.SetActive(false);
            }
            else if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available))
            {

                // Max is the last progress part of the last level. Example: levels 10,
                // levelProgressParts 5 gives last level 10/5-1 = 1 and last part 4, so level 1 at
                // progress 4 is maxed. Integer division means levels 12 gives the same last level,
                // 1.
                if (itemData.getCurrentLevel() == (itemData.levels / itemData.levelProgressParts) - 1 &&
                    itemData.getCurrentLevelProgress() == itemData.levelProgressParts - 1)
                {
                    maxLevelReached();

                }
                else
                {
                    setPrice(itemData.getPriceOfUpgrade());
                    
                    

                }
            }

            setShowVykricnik(false);

            // Runs after the branch texts above, so for equippable items the EQUIPPED, BUY or
            // EQUIP text chosen here replaces them.
            setEquipped(itemData.isEquippedByDefault());
        }
     
        // Sets the raw title without the prefix that setTitle adds. refreshSelected below reads
        // this text, so it has to be set first.
        this.gameObject.transform.FindChild("title").gameObject.GetComponent<tk2dTextMesh>().text = itemData.title;
        refreshMainLevel(false);
        refreshMainLevelProgressGauge(false);
        refreshSelected();
        changeButtonToDisabledIfNeeded();

        // Applied after the refreshes so that "N/A" is the final price text for premium items
        // while IAP is not ready.
        if (itemData != null && itemData.isPremium() && IAPManager.i.isInitialized() == false)
        {

            price.text = "N/A";
        }

        // This only ever lowers the count. Example: levelProgressParts 3 sets it to 3, and the
        // loop below hides tiles 3 and 4 in both lists. A value of 5 or more leaves the field
        // unchanged.
        if (theItem.levelProgressParts < 5)
        {
            GAUGE_MAIN_LEVEL_PROGRESS_PARTS_COUNT = theItem.levelProgressParts;
        }

        if (GAUGE_MAIN_LEVEL_PROGRESS_PARTS_COUNT < 5)
        {
            // Indexes the lists up to 4, so each gauge needs at least five "tile_" children.
            for (int i = GAUGE_MAIN_LEVEL_PROGRESS_PARTS_COUNT; i < 5; i++)
            {
                gauge_main_level_progress_parts[i].gameObject.SetActive(false);
                gauge_main_level_progress_parts_overlay[i].gameObject.SetActive(false);
            }
        }

    }


    /// <summary>
    /// Chooses which price to test from the state: the base price in the buy state, otherwise the
    /// upgrade price when an available upgrade state exists. If neither applies, no credit check is
    /// made. This only ever disables; re-enabling is done separately by setButtonGraphicsToEnabled.
    /// </summary>
    public void changeButtonToDisabledIfNeeded()
    {
        bool needToDisable = false;

        if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && !itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased) )
        {
            if (!X.i.hasCredits(itemData.getPriceOfBaseLevel()))
            {
                needToDisable = true;
            }
        }
        else
            if(itemData.stateOfUpgradeExists() && itemData.stateOfUpgradeHasFlag(ItemShopState.Available))
            {
                if (!X.i.hasCredits(itemData.getPriceOfUpgrade()))
                {
                    needToDisable = true;
                }
            }

        if (itemData.isPremium() && IAPManager.i.isInitialized() == false)
        {
            needToDisable = true;
        }

        if (needToDisable)
        {
            setButtonGraphicsToDisabled();
        }

    }

    /// <summary>
    /// Restores the whole row, sets the button to UPGRADE, shows the overlay gauge, and then
    /// refreshes the rank with animation, so the rank highlight plays.
    /// </summary>
    public void setGraphicsToEnabled()
    {
        if (itemData != null)
        {
            itemData.refreshIcons();
            changeToDisabledScript = this.gameObject.GetComponent<ChangeGraphicsToDIsabled>();
            changeToDisabledScript.changeToEnabled(this.gameObject,ChangeGraphicsToDIsabled.defaultDisabledColor);
            upgradeButtonText.text= LocalizationManager.i.GetText(LString.UPGRADE);
            gauge_main_level_overlay.SetActive(true);
            
            
        }
        refreshMainLevel(true);
        refreshSelected();
    }

    /// <summary>
    /// Applies the disabled look with the third argument true, the same as the buy state in
    /// setItemData, and refreshes the rank without animation.
    /// </summary>
    public void setGraphicsToDisabled()
    {
        Debug.Log("GULE 2                                            " + itemData.equipItem);
        if (itemData != null)
        {
            itemData.refreshIcons();
            changeToDisabledScript = this.gameObject.GetComponent<ChangeGraphicsToDIsabled>();
            if (itemData.isEquippable())
            {
                changeToDisabledScript.changeToDisabled(this.gameObject, ChangeGraphicsToDIsabled.defaultDisabledColor, true,"render");
            }
            else
            {
                changeToDisabledScript.changeToDisabled(this.gameObject, ChangeGraphicsToDIsabled.defaultDisabledColor, true,null);
            }
   
            upgradeButtonText.text = LocalizationManager.i.GetText(LString.UPGRADE);

            
        }
        refreshMainLevel(false);
        refreshSelected();
    }

    /// <summary>
    /// Affects only the upgrade button. A ChangeGraphicsToDIsabled component is added to it on
    /// first use, so later calls reuse the same instance.
    /// </summary>
    public void setButtonGraphicsToDisabled()
    {
        if (itemData != null)
        {
            ChangeGraphicsToDIsabled thescript=upgradeButton.GetComponent<ChangeGraphicsToDIsabled>();
            if (thescript == null)
            {
                upgradeButton.AddComponent<ChangeGraphicsToDIsabled>();
                thescript = upgradeButton.GetComponent<ChangeGraphicsToDIsabled>();
            }
            if (itemData.isEquippable())
            {
                thescript.changeToDisabled(this.upgradeButton, ChangeGraphicsToDIsabled.defaultDisabledColor,"render");
            }
            else
            {
                thescript.changeToDisabled(this.upgradeButton, ChangeGraphicsToDIsabled.defaultDisabledColor, null);
            }
            
            
        }
    }
    /// <summary>
    /// Both branches make the same call, so equippable and other items are re-enabled alike.
    /// </summary>
    public void setButtonGraphicsToEnabled()
    {
        if (itemData != null)
        {
            itemData.refreshIcons();

            ChangeGraphicsToDIsabled thescript = upgradeButton.GetComponent<ChangeGraphicsToDIsabled>();
            if (thescript == null)
            {
                upgradeButton.AddComponent<ChangeGraphicsToDIsabled>();
                thescript = upgradeButton.GetComponent<ChangeGraphicsToDIsabled>();
            }
            if (itemData.isEquippable())
            {
                thescript.changeToEnabled(this.upgradeButton, ChangeGraphicsToDIsabled.defaultDisabledColor);
            }
            else
            {
                thescript.changeToEnabled(this.upgradeButton, ChangeGraphicsToDIsabled.defaultDisabledColor);
            }

        }
    }

    public void upgradeLocked()
    {
        upgradeButtonText.text = LocalizationManager.i.GetText(LString.LOCKED);
    }


    public void setUpgradeButtonText(string str)
    {
        upgradeButtonText.text = str;
    }

    /// <summary>
    /// Equippable items at max keep an EQUIP action; all others read MAXED. In both cases the price
    /// text is cleared.
    /// </summary>
    public void maxLevelReached()
    {
        if(itemData.isEquippable())
        {
            upgradeButtonText.text= LocalizationManager.i.GetText(LString.EQUIP);
        }
        else
        {
            upgradeButtonText.text= LocalizationManager.i.GetText(LString.MAXED);
            
        }
        
        price.text = string.Empty;
        
    }

    /// <summary>
    /// Only the selected row shows selectors. A selected row whose title contains "Skin " acts on
    /// selection: a purchased skin is equipped at once through handleEquippable, while an
    /// unpurchased one only gets setPreview.
    /// </summary>
    public void refreshSelected()
    {
        selector_left.gameObject.SetActive(ShopScript.selectedItem == this);
        selector_right.gameObject.SetActive(ShopScript.selectedItem == this);

        if (ShopScript.selectedItem == this)
        {
            if (this.transform.FindChild("title").gameObject.GetComponent<tk2dTextMesh>().text.Contains("Skin "))
            {
                Debug.Log("SELECTED "+this.transform.FindChild("title").gameObject.GetComponent<tk2dTextMesh>().text);
                if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
                {
                    itemData.setEquipped(true);
                    handleEquippable();
                }
                else
                {
                    itemData.setPreview();
                }
                
            }
            
        }

        
    }

    /// <summary>
    /// Called for every row in the container by handleEquippable, so equipping one item updates the
    /// buttons and icons of its neighbours. Items that are not equippable are left alone.
    /// </summary>
    public void refreshEquipped()
    {
        if (itemData.isEquippable())
        {
            setEquipped(itemData.isEquipped());
        }
    }

    public InventoryItem getItemData()
    {
        return itemData;
    }

    public void setTitle(string theTitle)
    {
        // Unlike setItemData, this writes the title with a fixed prefix; refreshSelected's "Skin "
        // test still matches because it uses Contains.
        this.gameObject.transform.FindChild("title").gameObject.GetComponent<tk2dTextMesh>().text = "| "+theTitle;
    }

    public void setShowVykricnik(bool show)
    {
        show_vykricnik = show;
        vykricnik_icon.gameObject.SetActive(show_vykricnik);
    }

    /// <summary>
    /// For premium items the formatted credit price is immediately replaced by the store price and
    /// currency, so no numeric credit price is ever left showing for them.
    /// </summary>
    public void setPrice(int thePrice)
    {
        price.text = "| " + addLocalizedThousandSeparators(thePrice);
        if (itemData != null && itemData.isPremium())
        {
            price.text = itemData.getPremiumPrice() + " " + itemData.getPremiumCurrency();
        }
    }

    private string addLocalizedThousandSeparators(int value)
    {
        // The "n0" format uses the current culture's group separator and no decimals; for example,
        // 25000 becomes "25,000" under an en-US culture.
        return value.ToString("n0");
    }

    /// <summary>
    /// Looks only at direct children. A matching child without a tk2dSprite adds a null entry,
    /// because GetComponent returns null when the component is absent.
    /// </summary>
    private void fillListWithChildren(GameObject obj, List<tk2dSprite> inputArray, string namePrefix)
    {
           
        foreach(Transform child in obj.transform)
        {
            if (child.name.StartsWith(namePrefix))
            {
                inputArray.Add(child.GetComponent<tk2dSprite>());
            }

        }

    }

    public tk2dSpriteCollectionData baseIconsCollection;
    public tk2dSpriteCollectionData baseHighlightedIconsCollection;
    public tk2dSpriteCollectionData skinIconsCollection;

    /// <summary>
    /// Only icons from the base collection get a highlighted sprite, named icon + "_highlighted";
    /// skin icons leave the highlighted sprite unchanged. The highlight is only ever switched on
    /// here, never off.
    /// </summary>
    public void setIcon(string icon, bool enableHighlightedIcon, bool baseCollection)
    {
        if (baseCollection)
        {
            main_icon.SetSprite(baseIconsCollection, icon);
        }
        else
        {
            main_icon.SetSprite(skinIconsCollection, icon);
        }

        if (enableHighlightedIcon)
        {
            main_icon_highlighted.gameObject.SetActive(true);
        }


        if (baseCollection)
        {
            main_icon_highlighted.SetSprite(baseHighlightedIconsCollection, icon + "_highlighted");
        }
    }

    /// <summary>
    /// Set by setMainLevel's anim argument. While true, the overlay code and Update fade and shake
    /// the rank and main highlighted icons; it is cleared when the fade-out ends.
    /// </summary>
    private bool highlightMainLevelIcon = false;

    /// <summary>
    /// The rank sprite index is lvl + 1: lvl -1 gives "icon_rank_0" and lvl 2 gives "icon_rank_3".
    /// The highlight is shown only when animating and lvl is not -1.
    /// </summary>
    private void setMainLevel(int lvl, bool anim)
    {
        highlightMainLevelIcon = anim;

        current_main_level = lvl;
        level_icon.SetSprite("icon_rank_" + (lvl + 1));

        if (anim == true)
        {
            if (lvl + 1 != 0)
            {
                level_icon_highlighted.gameObject.SetActive(true);
                level_icon_highlighted.SetSprite("icon_rank_" + (lvl + 1) + "_highlighted");
            }
        }

    }

    /// <summary>
    /// The level is recorded first, even when returning early: locked rows and buy-state rows keep
    /// their gauge untouched. Otherwise tiles up to index lvl are on. Example: lvl 2 with 5 tiles
    /// turns tiles 1 to 3 on ("main_upgrd_prog_1_on" to "_3_on") and tiles 4 and 5 off.
    /// </summary>
    private void setCurrentMainLevelProgress(int lvl, bool showAnim)
    {
        current_main_level_progress = lvl;

        if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Locked) || (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && !itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased)))
        {
            return;
        }

        for(int i=0;i<GAUGE_MAIN_LEVEL_PROGRESS_PARTS_COUNT;i++)
        {
            if (i <= lvl)
            {
                gauge_main_level_progress_parts[i].SetSprite("main_upgrd_prog_" + (i + 1) + "_on");
            }
            else
            {
                gauge_main_level_progress_parts[i].SetSprite("main_upgrd_prog_" + (i + 1) + "_off");
            }
               
        }

        setCurrentMainLevelProgressForOverlay(lvl, showAnim);
    }
        

    private bool animateProgressEffect = false;
    private bool animationProgressEffectRevealing = false;

    /// <summary>
    /// Every overlay tile is reset to alpha 0, and only tiles up to lvl are enabled, so Update's
    /// fade touches just those. With showAnim false nothing fades in and the enabled tiles stay
    /// invisible.
    /// </summary>
    private void setCurrentMainLevelProgressForOverlay(int lvl, bool showAnim)
    {
        animateProgressEffect = showAnim;

        animationProgressEffectRevealing = true;

        for (int i = 0; i < this.GAUGE_MAIN_LEVEL_PROGRESS_PARTS_COUNT; i++)
        {
                gauge_main_level_progress_parts_overlay[i].color = new Color(gauge_main_level_progress_parts_overlay[i].color.r,
                    gauge_main_level_progress_parts_overlay[i].color.g,
                    gauge_main_level_progress_parts_overlay[i].color.b,
                    0);

            if (i <= lvl)
            {
                gauge_main_level_progress_parts_overlay[i].enabled = true;
                // This keeps a running maximum rather than resetting, so the sparkle lands on the
                // furthest tile lit since the last startParticles.
                if (i > lastUpgradedIdx)
                {
                    lastUpgradedIdx = i;
                }
            }
            else
            {
                gauge_main_level_progress_parts_overlay[i].enabled = false;
            }

        }

        // The highlighted icons are made active at alpha 0 so that Update can fade them in
        // together with the tiles.
        if (highlightMainLevelIcon)
        {
            level_icon_highlighted.color = new Color(level_icon_highlighted.color.r, level_icon_highlighted.color.g, level_icon_highlighted.color.b, 0);
            level_icon_highlighted.gameObject.SetActive(true);

            main_icon_highlighted.color = new Color(main_icon_highlighted.color.r, main_icon_highlighted.color.g, main_icon_highlighted.color.b, 0);
            main_icon_highlighted.gameObject.SetActive(true);
        }

        // Restarts the fade from fully transparent on every call, including one made in the middle
        // of an animation.
        progressEfectAlpha = 0;
    }


    private int current_main_level = -1;
    private int current_dmg_level = -1;
    private int current_weight_level = -1;
    private int current_speed_level = -1;
    private int current_main_level_progress = -1;
    
    private void setNewMainLevelProgress(int lvl)
    {
        new_main_level_progress = lvl;
    }

    private void setNewLevelForDmgGauge(int lvl)
    {
        new_dmg_level = lvl;
    }


    private void setNewLevelForWeightGauge(int lvl)
    {
        new_weight_level = lvl;
    }

    private void setNewLevelForSpeedGauge(int lvl)
    {
        new_speed_level = lvl;
    }

    private bool show_vykricnik = false;

    /// <summary>
    /// Only equippable items change their button text: EQUIPPED when equipped, otherwise BUY in the
    /// buy state and EQUIP once purchased. The equipped icon is toggled for every item.
    /// </summary>
    private void setEquipped(bool val)
    {
        if (itemData.isEquippable())
        {
            if (val)
            {
                setUpgradeButtonText(LocalizationManager.i.GetText(LString.EQUIPPED));
            }
            else
            {
                if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && !itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
                {
                    setUpgradeButtonText(LocalizationManager.i.GetText(LString.BUY));
                }
                else
                {
                    setUpgradeButtonText(LocalizationManager.i.GetText(LString.EQUIP));
                }
            }
        }
        
        equipped_icon.SetActive(val);
    }



    /// <summary>
    /// Gauge shake state: the offset currently applied (shakingX, shakingY) and the amplitude that
    /// decays each frame.
    /// </summary>
    private bool shaking = false;
    private float shakingX = 0;
    private float shakingY = 0;
    private float maxShaking = 0;

    /// <summary>
    /// Each shake frame undoes the previous offset before applying a new random one, so the gauge
    /// jitters around its start point instead of drifting. The amplitude decays by about 1 - 4*dt
    /// per frame: from 4.5 at 60 fps it takes roughly 55 frames (about 0.9 s) to fall to 0.1, where
    /// the shake stops.
    /// </summary>
    private void Update()
    {
        if (shaking == true)
        {
            gauge_main_level.transform.Translate(-shakingX, -shakingY, 0);
            maxShaking = Mathf.Lerp(maxShaking, 0, shakingSpeed * Time.deltaTime);
            shakingX = Random.Range(-maxShaking, maxShaking);
            shakingY = Random.Range(-maxShaking, maxShaking);
            gauge_main_level.transform.Translate(shakingX, shakingY, 0);

            if (maxShaking <= 0.1f)
            {
                shaking = false;
            }
        }

        // Two phases. The fade-in uses SmoothDamp toward 1; above 0.98 it snaps to 1, fires
        // startParticles, and so starts the shake. The fade-out then lerps toward 0 at 3*dt, which
        // at 60 fps takes about 90 frames (roughly 1.5 s) to drop below 0.01, where the highlights
        // are hidden.
        if (animateProgressEffect)
        {
            if (animationProgressEffectRevealing)
            {
                progressEfectAlpha = Mathf.SmoothDamp(progressEfectAlpha,1,ref animVelocity,shakingSpeed * Time.deltaTime); 
                
                if (progressEfectAlpha>0.98f)
                {
                    animationProgressEffectRevealing = false;
                    progressEfectAlpha = 1f;
                    startParticles();
                }
            }
            else
            {
                progressEfectAlpha = Mathf.Lerp(progressEfectAlpha, 0, 3f * Time.deltaTime);

                if (progressEfectAlpha < 0.01f)
                {
                    animateProgressEffect = false;
                    progressEfectAlpha = 0;
                    highlightMainLevelIcon = false;
                    level_icon_highlighted.gameObject.SetActive(false);
                    main_icon_highlighted.gameObject.SetActive(false);

                }
            }

            // Only enabled overlay tiles get the shared alpha, so tiles beyond the current
            // progress stay hidden.
            for (int i = 0; i < this.GAUGE_MAIN_LEVEL_PROGRESS_PARTS_COUNT; i++)
            {
                if (gauge_main_level_progress_parts_overlay[i].enabled)
                {
                    gauge_main_level_progress_parts_overlay[i].color = new Color(gauge_main_level_progress_parts_overlay[i].color.r,
                        gauge_main_level_progress_parts_overlay[i].color.g,
                        gauge_main_level_progress_parts_overlay[i].color.b,
                        progressEfectAlpha);
                }
            }

            // The icon shake runs only while the highlight is on and the gauge shake flag is still
            // set, so it ends on the frame the gauge amplitude drops to 0.1. Indices 0 to 3 are
            // main_icon, main_icon_highlighted, level_icon and level_icon_highlighted.
            if (highlightMainLevelIcon)
            {
                level_icon_highlighted.color = new Color(level_icon_highlighted.color.r, level_icon_highlighted.color.g, level_icon_highlighted.color.b, progressEfectAlpha);
                main_icon_highlighted.color = new Color(main_icon_highlighted.color.r, main_icon_highlighted.color.g, main_icon_highlighted.color.b, progressEfectAlpha);


                //MARK SHAKING MAIN LEVEL ICONS BEGIN

                if (shaking)
                {



                    main_icon.transform.Translate(-mainLevel_shakingX[0], -mainLevel_shakingY[0], 0);
                    main_icon_highlighted.transform.Translate(-mainLevel_shakingX[1], -mainLevel_shakingY[1], 0);
                    level_icon.transform.Translate(-mainLevel_shakingX[2], -mainLevel_shakingY[2], 0);
                    level_icon_highlighted.transform.Translate(-mainLevel_shakingX[3], -mainLevel_shakingY[3], 0);

                    for (int i = 0; i < 4; i++)
                    {
                        mainLevel_maxShaking[i] = Mathf.Lerp(mainLevel_maxShaking[i], 0, shakingSpeed * Time.deltaTime);
                        mainLevel_shakingX[i] = Random.Range(-mainLevel_maxShaking[i], mainLevel_maxShaking[i]);
                        mainLevel_shakingY[i] = Random.Range(-mainLevel_maxShaking[i], mainLevel_maxShaking[i]);
                    }

                    main_icon.transform.Translate(mainLevel_shakingX[0], mainLevel_shakingY[0], 0);
                    main_icon_highlighted.transform.Translate(mainLevel_shakingX[1], mainLevel_shakingY[1], 0);
                    level_icon.transform.Translate(mainLevel_shakingX[2], mainLevel_shakingY[2], 0);
                    level_icon_highlighted.transform.Translate(mainLevel_shakingX[3], mainLevel_shakingY[3], 0);


                }

                //MARK SHAKING MAIN LEVEL ICONS END

            }
        }
    }

    /// <summary>
    /// Per-icon offset and amplitude in the index order used by Update's icon shake; all four
    /// arrays must keep exactly four entries.
    /// </summary>
    private float[] mainLevel_shakingX = new float[] { 0, 0, 0, 0 };
    private float[] mainLevel_shakingY = new float[] { 0, 0, 0, 0 };
    private float[] mainLevel_maxShaking = new float[] { 0, 0, 0, 0 };

    private float shakeIntensity = 0;

    /// <summary>
    /// The gauge gets an amplitude between the two arguments, and the four icons each get an
    /// independent amplitude between 5 and 7.
    /// </summary>
    void startShake(float minIntensity, float _shakeIntensity)
    {
        maxShaking = Random.Range(minIntensity, _shakeIntensity);

        for (int i = 0; i < 4; i++)
        {
            mainLevel_maxShaking[i] = Random.Range(5f, 7f);
        }

        shakeIntensity = _shakeIntensity;
        shaking = true;
    }

    /// <summary>
    /// Moves the sparkle to the furthest newly lit tile before playing it, then resets the tracker
    /// so the next progress update starts afresh. The gauge shake starts with an amplitude between
    /// 4 and 5.
    /// </summary>
    void startParticles()
    {
        if (sparkleParticlesGO != null)
        {
            sparkleParticlesGO.transform.position = gauge_main_level_progress_parts_overlay[lastUpgradedIdx].transform.position;
        }
        if (sparkleParticles != null)
        {
            sparkleParticles.Play();
        }

        lastUpgradedIdx = -1;

        startShake(4,5);

    }

    /// <summary>
    /// The sound plays after the delay through a coroutine on this component; if the GameObject is
    /// deactivated or destroyed first, the coroutine stops and the sound never plays.
    /// </summary>
    public void playSoundDelayed(AudioClip sound, float delay)
    {
        StartCoroutine(doPlaySoundDelayed(sound, delay));
    }

    private IEnumerator doPlaySoundDelayed(AudioClip sound, float delay)
    {
        yield return new WaitForSeconds(delay);
        X.playSound(sound, 1);
    }

    //--------------ACTIONS-------------------

    //MARK ANIM VARIABLES 

    private float progressEfectAlpha = 0;

    /// <summary>
    /// SmoothDamp's velocity state, carried from frame to frame during the fade-in.
    /// </summary>
    private float animVelocity = 0;

    //MARK ANIM FUNCTIONS

    public void premiumPurchased()
    {
        // Hands this row to the parent's buyBaseItem, the same call the credit purchase path below
        // uses.
        parent.buyBaseItem(this);
        
    }


    /// <summary>
    /// The click always selects the row first (with false, unlike shopListItemSelected) and only
    /// then bails out if the parent is animating. Premium items act only when IAP is ready. Credit
    /// items in the buy or upgrade state need an upgrade speed of at least 100 and a successful
    /// removeCredits. A non-premium equippable item in the buy state matches no branch.
    /// </summary>
    private void upgradeButtonClicked()
    {
        if (ShopScript.selectedItem != this)
        {
            parent.selectItem(this,false);
        }

        if (parent.animationIsPlaying())
        {
            return;
        }

        bool tooLowTorque = false;
        bool buySkin = false;
        Debug.Log("purcejz");
        if (itemData.isPremium() && IAPManager.i.isInitialized() == true)
        {
            Debug.Log("if (itemData.isPremium() && IAPManager.i.isInitialized())");
            if (itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && !itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                Debug.Log("if (itemData.isPremium() && IAPManager.i.isInitialized())   1");
                // For premium items in the buy state the purchase goes to IAPManager with this row
                // attached; nothing else on the row changes here.
                IAPManager.i.purchaseItemWithID(itemData.getPremiumID(), this);
            }

            else if (itemData.isEquippable() && itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                Debug.Log("if (itemData.isPremium() && IAPManager.i.isInitialized())   2");

          


                handleEquippable();

            }
        }
        else if (itemData.isPremium() == false)
        {
            Debug.Log("else if (!itemData.isPremium())");
            if (itemData.isEquippable() == false && itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && !itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                Debug.Log("if (!itemData.isEquippable() && itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && !itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))");

                // Example: an upgrade speed of 80 sets tooLowTorque, no credits are removed, and
                // the TOO_LOW_TORQUE window appears after the branches.
                if (parent.getUpgradeSpeed(this) < 100)
                {
                    tooLowTorque = true;
                }
                else
                {
                    // Credits are taken before buyBaseItem. When removeCredits returns false, the
                    // NOT_ENOUGHT_CREDITS window is shown and nothing is bought.
                    if(X.i.removeCredits(itemData.getPriceOfBaseLevel()))
                    {
                        if (parent.getUpgradeSpeed(this) > 0)
                        {
                            // The sound is chosen from the level before buyBaseItem runs, so the
                            // level-0 buy clip and delay are used.
                            playUpgradeSound(itemData);

       


                            parent.buyBaseItem(this);

                        }
                    }
                    else
                    {
                        tooLowTorque = false;
                        parent.showSimpleTextWindow(LocalizationManager.i.GetText(LString.NOT_ENOUGHT_CREDITS),LocalizationManager.i.GetText(LString.BACK));
                    }

                }
            }
            else if (itemData.stateOfUpgradeExists() && itemData.stateOfUpgradeHasFlag(ItemShopState.Available) && itemData.isEquippable() == false)
            {
                Debug.Log("else if (itemData.stateOfUpgradeExists() && itemData.stateOfUpgradeHasFlag(ItemShopState.Available) && !itemData.isEquippable())");

                if (parent.getUpgradeSpeed(this) < 100)
                {
                    tooLowTorque = true;
                }
                else
                {
                    // Same guard and credit check as the buy path, but for the upgrade price; an
                    // upgrade plays no sound from here.
                    if (X.i.removeCredits(itemData.getPriceOfUpgrade()))
                    {
                        if (parent.getUpgradeSpeed(this) > 0)
                        {
                            parent.upgradeItem(this);
                        }
                    }
                    else
                    {
                        tooLowTorque = false;
                        parent.showSimpleTextWindow(LocalizationManager.i.GetText(LString.NOT_ENOUGHT_CREDITS),LocalizationManager.i.GetText(LString.BACK));
                    }

                }
            }
            else if (itemData.isEquippable() == true && itemData.stateOfCurrentLevelHasFlag(ItemShopState.Available) && itemData.stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {

                handleEquippable();

            }




            // Shown once after whichever branch set it, so the two credit paths share one message.
            if (tooLowTorque)
            {
                parent.showSimpleTextWindow(LocalizationManager.i.GetText(LString.TOO_LOW_TORQUE),LocalizationManager.i.GetText(LString.BACK));
            }

            // Refreshes the shop buttons after every non-premium click, whatever branch ran.
            parent.checkButtons();

        }

        // Runs for every click that gets past the animation check, premium ones included.
        X.i.RecalculateSpeed();

        }

    //--------------

    void handleEquippable()
    {
        // The item is marked equipped before the group check, so isEquipped is true below for
        // equippable items.
        itemData.setEquipped(true);

        if (itemData.isEquippable() && itemData.isEquipped())
        {
            // An empty group ID skips exclusivity, so several such items can stay equipped
            // together.
            if (!itemData.isEquipGroupIDEmpty())
            {
                
                // When the group has a list, this item becomes the group's current selection and
                // every other member is unequipped; a group ID missing from the dictionary changes
                // nothing else.
                if (InventoryItem.inventoryItemsWithGroup.ContainsKey(itemData.getEquipGroupID()))
                {
                    
                    List<InventoryItem> inventoryItemsInGroup = InventoryItem.inventoryItemsWithGroup[itemData.getEquipGroupID()];
                    
                    foreach (InventoryItem ii in inventoryItemsInGroup)
                    {
                        if (ii == itemData)
                        {
                            InventoryItem.currentSelectedInEquipGroup[itemData.getEquipGroupID()] = itemData;
                        }
                        else
                        {
                            ii.setEquipped(false);
                        }
                    }
                }


            }
        }

        // The row's grandparent must carry ScrollContent, otherwise GetComponent returns null and
        // this line throws. Every row in the current container then refreshes its equipped state.
        List<GameObject> shopItems = this.gameObject.transform.parent.parent.gameObject.GetComponent<ScrollContent>().getShopListItems(ShopScript.currentContainer);
        foreach (GameObject go in shopItems)
        {
            ShopListItem sli = go.GetComponent<ShopListItem>();
            sli.refreshEquipped();
        }
    }


    /// <summary>
    /// The clip and delay are chosen by item type, then by equip item, and the delay comes from a
    /// SoundsDelays array indexed by the current level, so each array needs an entry for every
    /// level reached. Example: Minigun at level 0 plays clipWeaponBuy after MAXIMUS_SOUND_DELAY[0];
    /// at level 2 it plays clipWeaponLevel after MAXIMUS_SOUND_DELAY[2]. Types and items not listed
    /// play nothing.
    /// </summary>
    public void playUpgradeSound(InventoryItem ii)
    {
        
        int shipItemIndex = ii.getCurrentLevel();
        switch (ii.getType())
        {
            case X.InventoryItemType.Armor:
                switch (ii.getEquipItem())
                {
                    case X.EquipItem.Armor_Cabin:
                        playSoundDelayed(hangarScript.instance.clipArmorLevel, SoundsDelays.ARMOR_COCKPIT_SOUND_DELAY[shipItemIndex]);
                        break;

                    case X.EquipItem.Armor_Wings:

                        playSoundDelayed(hangarScript.instance.clipArmorLevel, SoundsDelays.ARMOR_WINGS_SOUND_DELAY[shipItemIndex]);


                        break;
                    case X.EquipItem.Armor_Motor:

                        playSoundDelayed(hangarScript.instance.clipArmorLevel, SoundsDelays.ARMOR_ENGINES_SOUND_DELAY[shipItemIndex]);


                        break;
                }
                break;

            // Both branches play the same clip with the same array, so engines sound alike at
            // every level.
            case X.InventoryItemType.Engine:
                if (shipItemIndex == 0)
                {
                    playSoundDelayed(hangarScript.instance.clipWeaponBuy, SoundsDelays.ENGINES_SOUND_DELAY[shipItemIndex]);
                }
                else
                {
                    playSoundDelayed(hangarScript.instance.clipWeaponBuy, SoundsDelays.ENGINES_SOUND_DELAY[shipItemIndex]);
                }
                break;
            case X.InventoryItemType.Shield:
                switch (ii.getEquipItem())
                {
                    case X.EquipItem.Shields_Top:

                        playSoundDelayed(hangarScript.instance.clipShieldLevel, SoundsDelays.SHIELD_TOP_SOUND_DELAY[shipItemIndex]);


                        break;
                
                    case X.EquipItem.Shields_Front:

                        playSoundDelayed(hangarScript.instance.clipShieldLevel, SoundsDelays.SHIELD_FRONT_SOUND_DELAY[shipItemIndex]);


                        break;
                    case X.EquipItem.Shields_Edge:

                        playSoundDelayed(hangarScript.instance.clipShieldLevel, SoundsDelays.SHIELD_ENGINE_SOUND_DELAY[shipItemIndex]);

                        break;
                    
                }
                break;
            // Mods play without delay: CoinDoubler and Magnet have their own clips, and any other
            // mod uses the skin clip.
            case X.InventoryItemType.Mods:
                switch (ii.getEquipItem())
                {
                    case X.EquipItem.CoinDoubler:
                        
                        playSoundDelayed(hangarScript.instance.clipBuyDoubler, 0);

                        break;

                    case X.EquipItem.Magnet:

                        playSoundDelayed(hangarScript.instance.clipShieldLevel,0);

                        break;

                    default:

                        playSoundDelayed(hangarScript.instance.clipBuySkin, 0);

                        break;
                }
                break;


            
            case X.InventoryItemType.WeaponPrimary:
            case X.InventoryItemType.WeaponSecondary:
                switch (ii.getEquipItem())
                {
                    case X.EquipItem.Minigun:
                        if (shipItemIndex == 0)
                        {

                            playSoundDelayed(hangarScript.instance.clipWeaponBuy, SoundsDelays.MAXIMUS_SOUND_DELAY[shipItemIndex]);
                        }
                        else
                        {
                            playSoundDelayed(hangarScript.instance.clipWeaponLevel, SoundsDelays.MAXIMUS_SOUND_DELAY[shipItemIndex]);
                        }

                        break;

                    case X.EquipItem.Plasma:

                        if (shipItemIndex == 0)
                        {

                            playSoundDelayed(hangarScript.instance.clipWeaponBuy, SoundsDelays.AVENGER_SOUND_DELAY[shipItemIndex]);
                        }
                        else
                        {
                            playSoundDelayed(hangarScript.instance.clipWeaponLevel, SoundsDelays.AVENGER_SOUND_DELAY[shipItemIndex]);
                        }

                        break;

                    case X.EquipItem.Laser:

                        if (shipItemIndex == 0)
                        {
                            playSoundDelayed(hangarScript.instance.clipWeaponBuy, SoundsDelays.PROTECTOR_SOUND_DELAY[shipItemIndex]);
                        }
                        else
                        {
                            playSoundDelayed(hangarScript.instance.clipWeaponLevel, SoundsDelays.PROTECTOR_SOUND_DELAY[shipItemIndex]);
                        }

                        break;

                    case X.EquipItem.Rockets:

                        if (shipItemIndex == 0)
                        {
                            playSoundDelayed(hangarScript.instance.clipWeaponBuy, SoundsDelays.HORNET_SOUND_DELAY[shipItemIndex]);
                        }
                        else
                        {
                            playSoundDelayed(hangarScript.instance.clipWeaponLevel, SoundsDelays.HORNET_SOUND_DELAY[shipItemIndex]);
                        }
                        break;
                }
                break;

        }

    }

    /// <summary>
    /// Passes true to selectItem, where the upgrade button's own selection passes false.
    /// </summary>
    public void shopListItemSelected()
    {
        parent.selectItem(this,true);
    }
    



}
