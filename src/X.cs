/*
 * Holds the game's global state in one lazily created object: screen scaling ratios, credits,
 * level progress, tutorial flags, sound and control settings, and the full shop catalogue of
 * weapons, armor, shields, engine parts, coin packs and skins. The first read of X.i runs the
 * constructor, then setUpgrades. setUpgrades builds every InventoryItem, moves an older binary
 * save file into PlayerPrefs, overlays saved progress, starts IAP and computes the per-category
 * stat maxima. Gameplay code reads damage, armor, torque, weight and speed by summing the stats of
 * purchased item levels. Static helpers build result, menu and story dialog windows, schedule an
 * Android reminder and pace interstitial ads. saveData stages the live inventory and settings in
 * the SaveLoad holder and writes them as PlayerPrefs keys, which loadData reads back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System;
using Velnotia.Notifications;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.Purchasing.Security;
using UnityEngine.Advertisements;

public class X  {

    /// <summary>
    /// Spendable currency. In this class it changes only through normeraAddCredits and
    /// removeCredits. parseLoadedData restores it and saveData writes it out.
    /// </summary>
    public int credits = 0;

    /// <summary>
    /// Screen size in pixels, taken once in the constructor, so a later resolution change is not
    /// reflected here.
    /// </summary>
    public float WIDTH;
    public float HEIGHT;
    /// <summary>
    /// Reference layout of 720x1280 that the ratios below compare against.
    /// </summary>
    public float BASE_WIDTH;
    public float BASE_HEIGHT;
    /// <summary>
    /// Actual screen size divided by the reference. A 1080x1920 screen gives ratioW = ratioH = 1.5.
    /// Dialog sizing divides both window sides by ratioW.
    /// </summary>
    public float ratioW;
    public float ratioH;

    /// <summary>
    /// Zero-based current level. Result screens, analytics and dialogs show Level + 1. A saved
    /// value above zero switches tutorial mode off on the next start.
    /// </summary>
    public int Level = 0;
    public int totalCoins = 0;
    public int totalKills = 0;
	public static bool addShown =  false;
    public bool showStartDialog = true;

    /// <summary>
    /// Persisted through SaveLoad; in this class they are only copied during save and load.
    /// </summary>
    public bool tutorial_1_completed = false;
    public bool tutorial_2_completed = false;
    public bool tutorial_3_completed = false;

    public bool firstScrollInShop = false;

    public static int COINS_DOUBLER_IDX = 1;
    /// <summary>
    /// Static, so it lives outside the instance, but it is saved and restored together with the
    /// instance fields.
    /// </summary>
    public static bool doubleCoins = false;

    public enum ControlStyle
    {
        Absolute,
        Relative
    }

    /// <summary>
    /// Persisted as its int value, Off = 0 and On = 1, so a missing PlayerPrefs key loads as Off.
    /// </summary>
    public enum Setting
    {
        Off,
        On
    }

    /// <summary>
    /// Identifies each shop item. Saves store the integer value under the 'equipItem' key, and
    /// parseLoadedData matches saved entries to live items by this value. Reordering or inserting
    /// members therefore changes which item an existing save maps to.
    /// </summary>
    public enum EquipItem
    {
        Minigun,
        Laser,
        Plasma,
        Rockets,
        Shields_Edge,
        Shields_Top,
        Shields_Front,
        Armor_Cabin,
        Armor_Wings,
        Armor_Motor,
		Magnet,
		Engines,
		CoinDoubler,
		Skin_Black,
		Skin_Blue,
		Skin_DigitalCamo,
		Skin_Draco,
		Skin_Fire,
		Skin_Green,
		Skin_Dallefen,
		Skin_Orange,
		Skin_Red,
		Skin_ToxicFire,
		Skin_Violet,
		Skin_White,
		Skin_Yellow,
		Skin_Base,
		Skin_Skull_Alien,
		Skin_Skull_Ram,
		Skin_Skull_Human,
        Coins_3000,
        Coins_7000,
        Coins_25000,
        Coins_70000
    }

    /// <summary>
    /// Each member's integer value indexes the first dimension of inventoryItems. setUpgrades sizes
    /// that array from the member count, so a new member without a matching case there leaves its
    /// row null and the loops below fail on it.
    /// </summary>
    public enum InventoryItemType
    {
        WeaponPrimary,
        WeaponSecondary,
        Armor,
        Mods,
        Engine,
        Shield
    }

    /// <summary>
    /// Assigned by the constructor itself, so it is already non-null while setUpgrades runs. Nested
    /// X.i calls during setup therefore return this partly built object instead of starting setup
    /// again.
    /// </summary>
    private static X instance = null;
    public static X i
    {
        get
        {
            if (instance == null)
            {

                Debug.Log("DPI " + Screen.dpi);
                Debug.Log(Screen.width + "x" + Screen.height);
                // Selects Mono's reflection-based serializer before the BinaryFormatter reads in
                // changeOldSaveFormatToNew run. An exception while setting the variable is
                // swallowed so start-up goes on.
                try
                {
                    System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                }
                catch (System.Exception)
                {
                }

				// setUpgrades must follow the constructor because the constructor leaves
				// inventoryItems null, and setUpgrades fills it, loads the save and computes
				// maxima.
				instance = new X();
                instance.setUpgrades();

                // Tied to singleton creation, so a session start is tracked once per process.
                GoogleAnalyticsTracking.i.trackStartSession();

                // iPhone and macOS players get the Apple ads ID. Every other runtime, including
                // Android and the editor, gets the default one.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_APPLE");
                }
                else
                {
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_DEFAULT");
                }

            }

            return instance;
        }
        set { i = instance; }
    }
    /// <summary>
    /// Captures screen metrics and chooses tutorial mode from PlayerPrefs. It does not touch the
    /// inventory; that happens in setUpgrades.
    /// </summary>
    public X()
    {
        instance = this;

        WIDTH = Screen.width;
        HEIGHT = Screen.height;
        BASE_WIDTH = 720f;
        BASE_HEIGHT = 1280f;

        ratioW = Screen.width / BASE_WIDTH;
        ratioH = Screen.height / BASE_HEIGHT;

        // Any saved Level above zero marks the tutorial as done, so a player with progress never
        // re-enters it even when tutorialLevel was never written. 'Level' is the same key
        // savePlayerPrefsFromSaveLoadData writes.
        if (PlayerPrefs.GetInt("Level") > 0)
        {
            PlayerPrefs.SetInt("tutorialLevel", 1);
        }



        // Tutorial mode only when both keys read 0. Because GetInt also returns 0 for missing
        // keys, this is the fresh-install case.
        if (PlayerPrefs.GetInt("tutorialLevel") == 0 && PlayerPrefs.GetInt("Level") == 0)
        {
            tutorialMode = true;
        }
        else
        {
            tutorialMode = false;
        }
    }

    /// <summary>
    /// One-shot flag. The next showInterstitialAdIfNeed call clears it and shows nothing.
    /// createNormeraResultWindow also clears it.
    /// </summary>
    public static bool skipStaticAd = false;
    public string staticAdID = "StaticAd";
    /// <summary>
    /// Minimum accumulated time between interstitials, in the same units as the delta passed to
    /// updateInterstitial.
    /// </summary>
    public float interstitialInterval = 120;

    public bool rewardedVideoShown = false;

    public void RequestInterstitial()
    {
        if (Advertisement.IsReady(staticAdID))
        {
        }
    }

    /// <summary>
    /// Without regular calls here the counter never passes the interval, so no interstitial is ever
    /// shown. The counter is reset only when an ad is actually shown, so it keeps growing while
    /// none is ready.
    /// </summary>
    public void updateInterstitial(float delta)
    {
        lastInterstitial += delta;
    }
    public int videoOffers = 0;
    public int videoWatched = 0;
    public bool enterShopAtStart = false;
    public bool resized = false;
    public float lastInterstitial = 0f;
    /// <summary>
    /// Three gates in order: a persisted opt-out, the one-shot skip flag, then elapsed time plus ad
    /// readiness.
    /// </summary>
    public void showInterstitialAdIfNeed()
    {
        // A stored value of 1 under this key turns interstitials off. The return comes before the
        // skip check, so skipStaticAd stays set in that case.
        if (PlayerPrefs.GetInt("showStaticAds") == 1)
        {
            return;
        }
        if (skipStaticAd)
        {
            skipStaticAd = false;
            return;
        }
        // With the default 120, at most one ad shows per 120 accumulated units. If the placement
        // is not ready, lastInterstitial keeps rising past 120 and the ad shows on the first later
        // check where it is ready.
        if (lastInterstitial > interstitialInterval && Advertisement.IsReady(staticAdID))
        {
            Advertisement.Show(staticAdID);
            lastInterstitial = 0;
        }
    }

    /// <summary>
    /// Per-slot upgrade tables filled at the end of setUpgrades: rows are items, columns are
    /// upgrade levels, and an index of -1 means nothing fitted. In this class they are read only to
    /// compute shipWeight. The stat getters below use inventoryItems instead.
    /// </summary>
    public int[] armorUpgrade;
    public float[,] armorUpgradeWeight;

    public int primaryEquipped;
    public int[] primaryUpgrade;
    public float[,] primaryWeaponWeight;

    public int secondaryEquipped;
    public int[] secondaryUpgrade;
    public float[,] secondaryWeaponWeight;

    public int engineEquipped = 0;
    public int[] engineUpgrade;
    public float[,] engineTorque;

    public int shieldUpgrade;
    public float[] shieldUpgradeValue;
    public float[] shieldWeight;

    public int shieldGeneratorUpgrade;
    public float[] shieldGeneratorUpgradeValue;
    public float[] shieldGeneratorWeight;

    /// <summary>
    /// setUpgrades sets a base of 5000 and adds the weight of whatever the tables mark as fitted.
    /// With every index at its default of -1, it stays 5000.
    /// </summary>
    public float shipWeight = 0;

    [HideInInspector]
	public ControlStyle controlStyleSetting;

	[HideInInspector]
	public Setting soundsSetting;

	[HideInInspector]
	public Setting musicSetting;
	[HideInInspector]
	public bool activeDialog = false;

    /// <summary>
    /// Static, but it reads through X.i, so the first call creates and loads the singleton if
    /// nothing else has yet.
    /// </summary>
    public static bool isSoundOn()
    {
	    return i.soundsSetting == Setting.On;
    }

    public static bool isMusicOn()
    {
	    return i.musicSetting == Setting.On;
    }

	/// <summary>
	/// Jagged array. The first index is an InventoryItemType value and the second is the item's
	/// slot in that category. setUpgrades fixes the row sizes: 3 primary, 1 secondary, 3 armor, 22
	/// mods, 2 engine, 3 shield.
	/// </summary>
	public InventoryItem[][] inventoryItems;

    /// <summary>
    /// Indexed by OverallStatType. setupMaxStats adds each item's highest per-level value into the
    /// matching category.
    /// </summary>
    public static float[] maxStatsSum;
    /// <summary>
    /// Scratch value for setupMaxStats. Afterwards it holds only the maximum of the last stat
    /// examined.
    /// </summary>
    public static float maxStat = 0;


    /// <summary>
    /// All three lookups go through InventoryItem.equipToInventoryItems by EquipItem, so the item
    /// must already be registered there before these are called.
    /// </summary>
    public static int getNormeraPrimaryStat(EquipItem item)
    {
        return InventoryItem.equipToInventoryItems[item].getPrimaryStatValue();
    }

    public static int getNormeraItemLevel(EquipItem item)
    {
        return InventoryItem.equipToInventoryItems[item].getCurrentLevelPurchased();
    }

    public static int getNormeraItemProgressLevel(EquipItem item)
    {
        return InventoryItem.equipToInventoryItems[item].getCurrentLevelProgress();
    }

    /// <summary>
    /// No bounds check, so a negative val lowers credits and can take them below zero. Persisting
    /// the change is left to saveData.
    /// </summary>
    public void normeraAddCredits(int val)
    {
        credits += val;
    }

    public static void playSound(AudioClip clip, float vol)
    {
        hangarScript.playSound(clip, vol);
    }

    /// <summary>
    /// Reuses id 888 and cancels first, so only one reminder is pending and each result screen
    /// pushes it back by the full delay.
    /// </summary>
    public void Create7DayNotification(int _level)
    {
        int notif_id = 888;
        AndroidNotifications.cancelNotification(notif_id);
        

        string title = LocalizationManager.i.GetText(LString.NOTIF_TITLE_1);
        // The localized title's '[x]' placeholder becomes the level number: _level 5 puts 5 in its
        // place.
        title = title.Replace("[x]", _level + string.Empty);

        string body = LocalizationManager.i.GetText(LString.NOTIF_BODY_1);

        // 6 days and 23 hours, i.e. 167 hours after the call.
        TimeSpan delay = new TimeSpan(6, 23, 0, 0);
        NotificationBuilder builder = new NotificationBuilder(notif_id, title, body);
        builder
            .setTicker(LocalizationManager.i.GetText(LString.NOTIF_TICKER))
            .setAlertOnlyOnce(true)
            .setDelay(delay)
            .setSound("silencio")
            .setSmallIcon("notification_icon")
            .setAutoCancel(true);
        AndroidNotifications.scheduleNotification(builder.build());
    }

    /// <summary>
    /// A loss increments a persisted failCount and schedules a reminder naming the level just
    /// played (Level + 1). A win names the next one (Level + 2). With Level 4, a loss schedules 5
    /// and a win 6. All of this happens before the window is created.
    /// </summary>
    public static void createNormeraResultWindow(ResultScreenDelegate theDelegate, bool success, int credits, int credits_total, int killed, int killed_total, int structures)
    {
        // Clears any pending skip so the next interstitial check after a level is not swallowed.
        skipStaticAd = false;
        if (!success)
        {
            int failCount = PlayerPrefs.GetInt("failCount");
            failCount++;
            PlayerPrefs.SetInt("failCount", failCount);

            i.Create7DayNotification(i.Level + 1);
        }
        else
        {
            i.Create7DayNotification(i.Level + 2);
        }
        
        ResultScreen sc = ResultScreen.createWindow(theDelegate);
        sc.centerWindow();

        // The window shows Success or Failed from the same flag that chose the reminder level
        // above.
        sc.setLevelResult((success) ? ResultScreenLevelResultTYpe.Success : ResultScreenLevelResultTYpe.Failed);

        // Level is zero-based, so the window and the analytics call below both report Level + 1.
        sc.setLevelNumber(i.Level + 1);

        sc.setDefaultValue(ResultScreenItemType.Credits_Collected, credits);
        sc.setDefaultValue(ResultScreenItemType.Enemies_Killed, killed);
        sc.setDefaultValue(ResultScreenItemType.Structures_Destroyed, structures);

        GoogleAnalyticsTracking.i.trackLevelEnd(success, i.Level + 1);

        sc.animateBadge();
    }

    /// <summary>
    /// Instantiates the GameMenu prefab from Resources at z = -100 and hands the caller's delegate
    /// to it before returning the component.
    /// </summary>
    public static GameMenu createNormeraGameMenu(GameMenuDelegate _delegate)
    {
        Debug.Log("hov: createNormeraGameMenu()");
        GameObject go = (GameObject.Instantiate(Resources.Load("prefabs/GameMenu"),
            new Vector3(0, 0, -100), Quaternion.identity) as GameObject);

        GameMenu gm = go.GetComponent<GameMenu>();
        gm.setDelegate(_delegate);
        return gm;
    }

    /// <summary>
    /// Picks the opening story text by reflection. The key is the name of a static string field on
    /// DialogManager: 'TUTORIAL_1_1' in tutorial mode, otherwise 'STORY_&lt;Level+1&gt;_1'. With
    /// Level 2, for example, the field STORY_3_1 is read.
    /// </summary>
    public static void createNormeraStartDialogIfNeeded(Transform transformParent, DialogManagerDelegate theDelegate)
    {
        DialogManager dManager = DialogManager.createWindow(transformParent);

        dManager.setDelegate(theDelegate);
        // Both sides divide by ratioW, so a 1080x1920 screen with ratioW 1.5 gives a 720x1280
        // window.
        dManager.setWindowSize(new Vector2(Screen.width/i.ratioW, Screen.height/i.ratioW));

        System.Type tDialogManager = typeof(DialogManager);
        string textField_ID = string.Empty;
        FieldInfo tField;

        string theString = string.Empty;
        string theStringCopy = string.Empty;

        bool success = true;

        try
        {
            if (i.IsTutorial())
            {
                textField_ID = "TUTORIAL_1_1";
            }
            else
            {
                textField_ID = "STORY_" + (i.Level + 1) + "_1";
            }

            // GetField returns null when no such field exists. GetValue then throws, the catch
            // clears success, and the method returns. Levels without a story field show no dialog.
            tField = tDialogManager.GetField(textField_ID);

            theString = (string)tField.GetValue(null);
            theStringCopy = theString;
        }
        catch (Exception e)
        {
            success = false;
        }
        if (!success) return;

        // The field value holds the concatenated entries, each written as stringID[face]. A value
        // seperateStoryID cannot parse gives null, and nothing is shown.
        StoryItem[] items = seperateStoryID(theStringCopy);
        

        if (items != null)
        {
            // Inside this loop i is the local index and hides the singleton property, which is why
            // the level is read through X.i below.
            for (int i = 0; i < items.Length; i++)
            {
                // seperateStoryID strips the brackets, so they are put back here. The comparison
                // matches only if the DialogManager FACE_ constants include them.
                string faceTag = "[" + items[i].face + "]";

                DialogManager.DialogOrientation dialogOrientation;
                // Pilot and general speak from the left. Any other face, unknown ones included,
                // goes on the right.
                if (faceTag.Equals(DialogManager.FACE_PILOT) ||
                    faceTag.Equals(DialogManager.FACE_GENERAL))
                {
                    dialogOrientation = DialogManager.DialogOrientation.Left;
                }
                else
                {
                    dialogOrientation = DialogManager.DialogOrientation.Right;
                }

                dManager.addDialog(X.i.Level + 1, dialogOrientation, items[i].face,
                    LocalizationManager.i.GetText(items[i].stringID));
            }

            // Entries are all added before initData and show, so the manager receives the complete
            // list at once.
            dManager.initData("wat", false);
            dManager.show();

            // A single-entry dialog gets a transparent window.
            if (items.Length == 1)
            {
                dManager.setTransparent(true);
            }
        }
    }

    /// <summary>
    /// Same layout and face handling as the start dialog, with three differences. text_ID is
    /// already the raw entry string rather than a field name, entries are tagged with level 0, and
    /// showForced is used instead of show.
    /// </summary>
    public static void createNormeraDialog(Transform transformParent, DialogManagerDelegate theDelegate, string text_ID)
    {
        DialogManager dManager = DialogManager.createWindow(transformParent);

        dManager.setDelegate(theDelegate);
        dManager.setWindowSize(new Vector2(Screen.width / i.ratioW, Screen.height / i.ratioW));

        StoryItem[] items = seperateStoryID(text_ID);

        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                string faceTag = "[" + items[i].face + "]";

                DialogManager.DialogOrientation dialogOrientation;
                if (faceTag.Equals(DialogManager.FACE_PILOT) ||
                    faceTag.Equals(DialogManager.FACE_GENERAL))
                {
                    dialogOrientation = DialogManager.DialogOrientation.Left;
                }
                else
                {
                    dialogOrientation = DialogManager.DialogOrientation.Right;
                }

                dManager.addDialog(0, dialogOrientation, items[i].face,
                    LocalizationManager.i.GetText(items[i].stringID));
            }

            dManager.initData("wat", false);
            dManager.showForced();

            if (items.Length == 1)
            {
                dManager.setTransparent(true);
            }
        }
    }

    /// <summary>
    /// One dialog line. stringID is the key passed to LocalizationManager.GetText, and face is the
    /// speaker tag without brackets.
    /// </summary>
    public struct StoryItem
    {
        public string stringID;
        public string face;
    }

    /// <summary>
    /// Splits on DialogManager.SEPARATOR, then splits each piece at '['. Text before it is the
    /// string ID; text after it, with ']' removed, is the face. The piece 'LINE_A[PILOT]' gives
    /// stringID 'LINE_A' and face 'PILOT'.
    /// </summary>
    private static X.StoryItem[] seperateStoryID(string ID)
    {
        X.StoryItem[] theResult = null;

        try
        {
            string[] splittedString = ID.Split(DialogManager.SEPARATOR);
            theResult = new StoryItem[splittedString.Length];

            int p_i = 0;
            foreach (string s in splittedString)
            {
                // Only parameters[0] and parameters[1] are used, so anything after a second '[' in
                // a piece is dropped.
                string[] parameters = s.Split('[');

                // A piece without '[' has no parameters[1]. The resulting
                // IndexOutOfRangeException, or a NullReferenceException for a null ID, lands in
                // the catch, and the whole result becomes null, not just that entry.
                string theParameter = parameters[1].Replace("]", string.Empty);

                theResult[p_i].stringID = parameters[0];
                theResult[p_i].face = theParameter;

                p_i++;
            }
        }
        catch (Exception e)
        {
            theResult = null;
        }

        return theResult;
    }

    /// <summary>
    /// An equal amount counts as affordable: credits 100 and price 100 gives true.
    /// </summary>
    public bool hasCredits(int price)
    {
        return credits >= price;
    }

    /// <summary>
    /// Deducts only when affordable and reports whether it did; on false, credits are untouched.
    /// Saving is separate.
    /// </summary>
    public bool removeCredits(int val)
    {
        if (hasCredits(val))
        {
            credits -= val;
            return true;
        }
        return false;
    }

    public int getCredits()
    {
        return credits;
    }

    /// <summary>
    /// Scales a damage stat by a fixed factor per weapon: Minigun 20, Plasma and Laser 10, Rockets
    /// 1. Minigun damage 7 gives 140. Any other EquipItem gives 0.
    /// </summary>
    public static int convertDMGtoDPS(int dmg, X.EquipItem ei)
    {
        int result = 0;
        switch (ei)
        {
            case X.EquipItem.Plasma:
                result = dmg * 10;
                break;
            case X.EquipItem.Minigun:
                result = dmg * 20;
                break;
            case X.EquipItem.Laser:
                result = dmg * 10;
                break;
            case X.EquipItem.Rockets:
                result = dmg * 1;
                break;
        }
        return result;
    }

    /// <summary>
    /// Sums converted damage of every primary weapon whose current level has the Purchased flag,
    /// plus the single secondary slot. With setUpgrades' defaults, only AVENGER starts Purchased,
    /// so a fresh game counts only it.
    /// </summary>
    public int getCurrentDmg()
    {
        int result = 0;
        for (int i = 0; i < inventoryItems[(int)X.InventoryItemType.WeaponPrimary].Length; i++)
        {
            if (inventoryItems[(int)X.InventoryItemType.WeaponPrimary][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += convertDMGtoDPS(inventoryItems[(int)X.InventoryItemType.WeaponPrimary][i].getStatValue(Stats.WeaponPrimaryDmg), inventoryItems[(int)X.InventoryItemType.WeaponPrimary][i].getEquipItem());
            }
        }

        if (inventoryItems[(int)X.InventoryItemType.WeaponSecondary][0].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
        {
            // The secondary's damage is read under Stats.WeaponPrimaryDmg, the stat setUpgrades
            // fills for it.
            result += convertDMGtoDPS(inventoryItems[(int)X.InventoryItemType.WeaponSecondary][0].getStatValue(Stats.WeaponPrimaryDmg), inventoryItems[(int)X.InventoryItemType.WeaponSecondary][0].getEquipItem());
        }

        return result;
    }

    /// <summary>
    /// Armor defense and shield defense of every purchased item go into one combined figure.
    /// </summary>
    public int getCurrentArmor()
    {
        int result = 0;

        for (int i = 0; i < inventoryItems[(int)X.InventoryItemType.Armor].Length; i++)
        {
            if (inventoryItems[(int)X.InventoryItemType.Armor][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += inventoryItems[(int)X.InventoryItemType.Armor][i].getStatValue(Stats.ArmorDefense);
            }
        }

        for (int i = 0; i < inventoryItems[(int)X.InventoryItemType.Shield].Length; i++)
        {
            if (inventoryItems[(int)X.InventoryItemType.Shield][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += inventoryItems[(int)X.InventoryItemType.Shield][i].getStatValue(Stats.ShieldDefense);
            }
        }

        return result;
    }

    /// <summary>
    /// Covers both engine-row slots, the magnet included, adding Stats.EngineTorque for each one
    /// whose current level is purchased.
    /// </summary>
    public int getCurrentTorque()
    {
        int result = 0;
        for (int eInvType = (int)X.InventoryItemType.Engine, i = 0; i < inventoryItems[eInvType].Length; i++)
        {
            if (inventoryItems[eInvType][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += inventoryItems[eInvType][i].getStatValue(Stats.EngineTorque);
            }
        }
        return result;
    }

    /// <summary>
    /// -1 means not yet computed. getCurrentSpeed fills it lazily and RecalculateSpeed refreshes
    /// it.
    /// </summary>
    int currentSpeed = -1;
    /// <summary>
    /// Speed is torque minus weight: torque 12000 and weight 9500 give 2500, and the result can go
    /// negative. In tutorial mode the first computation is replaced by 1000. The value is cached,
    /// so after equipment changes RecalculateSpeed must run or the old value keeps being returned.
    /// </summary>
    public int getCurrentSpeed()
    {
        if (currentSpeed == -1)
        {
            currentSpeed = getCurrentTorque() - getCurrentWeight();
            if (i.IsTutorial())
            {
                currentSpeed = 1000;
            }
        }
        return currentSpeed;
    }

    /// <summary>
    /// Unlike getCurrentSpeed, this applies no tutorial override, so calling it during the tutorial
    /// replaces the 1000 with the computed value.
    /// </summary>
    public void RecalculateSpeed()
    {
        currentSpeed = getCurrentTorque() - getCurrentWeight();
    }

    /// <summary>
    /// Sums the weight stats of purchased primary, secondary, armor and shield items; engine-row
    /// and mod items add nothing here. Loop bounds go through X.i while element reads use this
    /// object, which is the same object once the singleton exists.
    /// </summary>
    public int getCurrentWeight()
    {
        int result = 0;
        for (int i = 0; i < X.i.inventoryItems[(int)X.InventoryItemType.WeaponPrimary].Length; i++)
        {
            if (inventoryItems[(int)X.InventoryItemType.WeaponPrimary][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += inventoryItems[(int)X.InventoryItemType.WeaponPrimary][i].getStatValue(Stats.WeaponPrimaryWeight);
            }
        }

        for (int i = 0; i < X.i.inventoryItems[(int)X.InventoryItemType.WeaponSecondary].Length; i++)
        {
            if (inventoryItems[(int)X.InventoryItemType.WeaponSecondary][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += inventoryItems[(int)X.InventoryItemType.WeaponSecondary][i].getStatValue(Stats.WeaponPrimaryWeight);
            }
        }

        for (int i = 0; i < X.i.inventoryItems[(int)X.InventoryItemType.Armor].Length; i++)
        {
            if (inventoryItems[(int)X.InventoryItemType.Armor][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += inventoryItems[(int)X.InventoryItemType.Armor][i].getStatValue(Stats.ArmorWeight);
            }
        }

        for (int i = 0; i < X.i.inventoryItems[(int)X.InventoryItemType.Shield].Length; i++)
        {
            if (inventoryItems[(int)X.InventoryItemType.Shield][i].stateOfCurrentLevelHasFlag(ItemShopState.Purchased))
            {
                result += inventoryItems[(int)X.InventoryItemType.Shield][i].getStatValue(Stats.ShieldWeight);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the sum of maximum weights that setupMaxStats collected under OverallStatType.Speed,
    /// truncated to int. It is zero until setupMaxStats runs.
    /// </summary>
    public int getMaxSpeed()
    {
        return (int)maxStatsSum[(int)OverallStatType.Speed];
    }

    /// <summary>
    /// The loop amounts to iItems[(int)theType].Length for a defined type. A value outside the enum
    /// range returns 0 instead of throwing.
    /// </summary>
    public static int getNumberOfInventoryItemsOfType(InventoryItem[][] iItems, X.InventoryItemType theType)
    {
        int i_count = System.Enum.GetNames(typeof(X.InventoryItemType)).Length;
        for (int i = 0; i < i_count; i++)
        {
            if (i == (int)theType)
            {
                return iItems[i].Length;
            }
        }
        return 0;
    }

    /// <summary>
    /// Linear scan in type order, then slot order. Returns the first item whose premium ID equals
    /// the argument, or null when none does.
    /// </summary>
    public InventoryItem getInventoryItemWithPremiumID(string premiumID)
    {
        int i_count = System.Enum.GetNames(typeof(X.InventoryItemType)).Length;
        for (int i = 0; i < i_count; i++)
        {
            for (int j = 0; j < inventoryItems[i].Length; j++)
            {
                InventoryItem item = inventoryItems[i][j];
                if (item.getPremiumID().Equals(premiumID))
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the whole catalogue, then loads saved state, starts IAP and computes maxima, in that
    /// order. loadData copies saved values onto items that must already exist, and setupMaxStats
    /// reads every slot, so every row must be fully filled first.
    /// </summary>
    private void setUpgrades()
    {
        // Allocated fresh here because setupMaxStats only adds into it.
        maxStatsSum = new float[System.Enum.GetNames(typeof(OverallStatType)).Length];
        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());

        //============

        inventoryItems = new InventoryItem[System.Enum.GetNames(typeof(InventoryItemType)).Length][];



        // Rows are sized per category. The 22-slot Mods row holds the coin doubler, four coin
        // packs and seventeen skins, placed in that order by the mirror counter.
        for (int i = 0; i < inventoryItems.Length; i++)
        {

            switch (i)
            {
                case (int)InventoryItemType.WeaponPrimary:
                    inventoryItems[i] = new InventoryItem[3];
                    break;
                case (int)InventoryItemType.WeaponSecondary:
                    inventoryItems[i] = new InventoryItem[1];
                    break;
                case (int)InventoryItemType.Armor:
                    inventoryItems[i] = new InventoryItem[3];
                    break;
                case (int)InventoryItemType.Shield:
                    inventoryItems[i] = new InventoryItem[3];
                    break;
                case (int)InventoryItemType.Engine:
                    inventoryItems[i] = new InventoryItem[2];
                    break;
				case (int)InventoryItemType.Mods:
				    
				    inventoryItems[i] = new InventoryItem[22];
				    break;
            }
        }

        //ВООРУЖЕНИЕ
        InventoryItemType i_type = InventoryItemType.WeaponPrimary;
        inventoryItems[(int)i_type][0] = new InventoryItem(LString.MAXIMUS, i_type, 15,
            "Ship_minigun_", X.EquipItem.Minigun, "Content_1", "MAXIMUS_", 1);
        // Fifteen per-level shop states, all Available and none Purchased, so this weapon counts
        // toward damage and weight only once bought.
        inventoryItems[(int)i_type][0].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.WeaponPrimaryDmg, PlayerData.MinigunDmg);
        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.WeaponPrimaryWeight, PlayerData.MinigunWeight);
        inventoryItems[(int)i_type][0].setPrices(PlayerData.MinigunPrices);
        inventoryItems[(int)i_type][0].setIcons(new string[] { "weapon1upg1", "weapon1upg2", "weapon1upg3" });

        inventoryItems[(int)i_type][1] = new InventoryItem(LString.PROTECTOR, i_type, 15,
            "Ship_laser_", X.EquipItem.Laser, "Content_1", "PROTECTOR_", 2);
        inventoryItems[(int)i_type][1].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][1].setUpgradeStats(Stats.WeaponPrimaryDmg, PlayerData.PlasmaDmg);
        inventoryItems[(int)i_type][1].setUpgradeStats(Stats.WeaponPrimaryWeight, PlayerData.PlasmaWeight);
        inventoryItems[(int)i_type][1].setPrices(PlayerData.PlasmaPrices);
        inventoryItems[(int)i_type][1].setIcons(new string[] { "laser 1B", "laser 2B", "laser 3B" });

        inventoryItems[(int)i_type][2] = new InventoryItem(LString.AVENGER, i_type, 15,
            "Ship_plasma_", X.EquipItem.Plasma, "Content_1", "AVENGER_", 0);
        // AVENGER's first level starts as Available | Purchased, so it is the starting primary
        // weapon. stateOfCurrentLevelHasFlag tests one flag of such combined values.
        inventoryItems[(int)i_type][2].setStates(new ItemShopState[]{
                ItemShopState.Available | ItemShopState.Purchased,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][2].setUpgradeStats(Stats.WeaponPrimaryDmg, PlayerData.LaserDmg);
        inventoryItems[(int)i_type][2].setUpgradeStats(Stats.WeaponPrimaryWeight, PlayerData.LaserWeight);
        inventoryItems[(int)i_type][2].setPrices(PlayerData.LaserPrices);
        inventoryItems[(int)i_type][2].setIcons(new string[] { "plasma 1B", "plasma 2B", "plasma 3B" });

        //Доп. оружие
        i_type = InventoryItemType.WeaponSecondary;
        // Rockets item in the only secondary slot, which getCurrentDmg reads at index 0.
        inventoryItems[(int)i_type][0] = new InventoryItem(LString.HORNET, i_type, 15,
            "Ship_rocketlauncher_", X.EquipItem.Rockets, "Content_1", "HORNET_", 3);
        inventoryItems[(int)i_type][0].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.WeaponPrimaryDmg, PlayerData.RocketDmg);
        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.WeaponPrimaryWeight, PlayerData.RocketWeight);
        inventoryItems[(int)i_type][0].setPrices(PlayerData.RocketPrices);
        inventoryItems[(int)i_type][0].setIcons(new string[] { "rockets 1B", "rockets2_1B", "rockets3B" });

        //ЩИТЫ
        i_type = InventoryItemType.Shield;
        // Shield items set ShieldDefense and ShieldWeight, the two stats that getCurrentArmor,
        // getCurrentWeight and setupMaxStats read for this category.
        inventoryItems[(int)i_type][0] = new InventoryItem(LString.SHIELD_ENGINE, i_type, 15,
            "Ship_shield_E_", X.EquipItem.Shields_Edge, "Content_2", "SHIELD_ENGINE_", 2);
        inventoryItems[(int)i_type][0].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.ShieldDefense, PlayerData.ShieldEngineDefense);
        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.ShieldWeight, PlayerData.ShieldEngineWeight);
        inventoryItems[(int)i_type][0].setPrices(PlayerData.ShieldEnginePrices);
        inventoryItems[(int)i_type][0].setIcons(new string[] { "shields_engine1_B", "shields_engine2_B", "shields_engine3_B" });

        inventoryItems[(int)i_type][1] = new InventoryItem(LString.SHIELD_TOP, i_type, 15,
            "Ship_shield_T_", X.EquipItem.Shields_Top, "Content_2", "SHIELD_TOP_", 1);
        inventoryItems[(int)i_type][1].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][1].setUpgradeStats(Stats.ShieldDefense, PlayerData.ShieldTopDefense);
        inventoryItems[(int)i_type][1].setUpgradeStats(Stats.ShieldWeight, PlayerData.ShieldTopWeight);
        inventoryItems[(int)i_type][1].setPrices(PlayerData.ShieldTopPrices);
        inventoryItems[(int)i_type][1].setIcons(new string[] { "shields_top1_B", "shields_top2_B", "shields_top3_B" });

        inventoryItems[(int)i_type][2] = new InventoryItem(LString.SHIELD_FRONT, i_type, 15,
            "Ship_shield_F_", X.EquipItem.Shields_Front, "Content_2", "SHIELD_FRONT_", 0);
        inventoryItems[(int)i_type][2].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][2].setUpgradeStats(Stats.ShieldDefense, PlayerData.ShieldFrontDefense);
        inventoryItems[(int)i_type][2].setUpgradeStats(Stats.ShieldWeight, PlayerData.ShieldFrontWeight);
        inventoryItems[(int)i_type][2].setPrices(PlayerData.ShieldFrontPrices);
        inventoryItems[(int)i_type][2].setIcons(new string[] { "shields_lod1_B", "shields_lod2_B", "shields_lod3_B" });

        //БРОНЯ
        i_type = InventoryItemType.Armor;
        // Armor items set ArmorDefense and ArmorWeight. setupMaxStats sends the first to the Armor
        // total and the second to the Speed total.
        inventoryItems[(int)i_type][0] = new InventoryItem(LString.ARMOR_COCKPIT, i_type, 15,
            "cabin_armor_", X.EquipItem.Armor_Cabin, "Content_0", "ARMOR_COCKPIT_", 2);
        inventoryItems[(int)i_type][0].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.ArmorDefense, PlayerData.ArmorCockpitDefense);
        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.ArmorWeight, PlayerData.ArmorCockpitWeight);
        inventoryItems[(int)i_type][0].setPrices(PlayerData.ArmorCockpitPrices);
        inventoryItems[(int)i_type][0].setIcons(new string[] { "cabin1_armorX", "cabin2_armorX", "cabin3_armorX" });

        inventoryItems[(int)i_type][1] = new InventoryItem(LString.ARMOR_WINGS, i_type, 15,
            "wings_armor_", X.EquipItem.Armor_Wings, "Content_0", "ARMOR_WINGS_", 3);
        inventoryItems[(int)i_type][1].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][1].setUpgradeStats(Stats.ArmorDefense, PlayerData.ArmorWingsDefense);
        inventoryItems[(int)i_type][1].setUpgradeStats(Stats.ArmorWeight, PlayerData.ArmorWingsWeight);
        inventoryItems[(int)i_type][1].setPrices(PlayerData.ArmorWingsPrices);
        inventoryItems[(int)i_type][1].setIcons(new string[] { "wingArmor_1", "wingArmor_2", "wingArmor_3" });

        inventoryItems[(int)i_type][2] = new InventoryItem(LString.ARMOR_ENGINE, i_type, 15,
            "motor_armor_", X.EquipItem.Armor_Motor, "Content_0", "ARMOR_ENGINE_", 4);
        inventoryItems[(int)i_type][2].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][2].setUpgradeStats(Stats.ArmorDefense, PlayerData.ArmorEngineDefense);
        inventoryItems[(int)i_type][2].setUpgradeStats(Stats.ArmorWeight, PlayerData.ArmorEngineWeight);
        inventoryItems[(int)i_type][2].setPrices(PlayerData.ArmorEnginePrices);
        inventoryItems[(int)i_type][2].setIcons(new string[] { "motorarmor_1B", "motorarmor_2B", "motorarmor_3B" });
				
		//ENGINE
        i_type = InventoryItemType.Engine;
        // The engine's first level starts Purchased, so a new game already has torque for
        // getCurrentSpeed.
        inventoryItems[(int)i_type][0] = new InventoryItem(LString.ENGINES, i_type, 15,
            "engine_", X.EquipItem.Engines, "Content_0", "ENGINES_", 0);
        inventoryItems[(int)i_type][0].setStates(new ItemShopState[]{
                ItemShopState.Available | ItemShopState.Purchased,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.EngineTorque, PlayerData.EnginesTorque);
        inventoryItems[(int)i_type][0].setUpgradeStats(Stats.EngineWeight, PlayerData.EnginesWeight);
        inventoryItems[(int)i_type][0].setPrices(PlayerData.EnginesPrices);
        inventoryItems[(int)i_type][0].setIcons(new string[] { "motor_1B", "motor_2B", "motor_3B" });


        // Kept in the Engine row but given only MagnetStrength. setupMaxStats credits torque only
        // for EquipItem.Engines, so the magnet adds nothing to the maxima. It has five shop
        // states, matching the 5 passed to the constructor.
        inventoryItems[(int)i_type][1] = new InventoryItem(LString.MAGNET, i_type, 5,
            null, X.EquipItem.Magnet, "Content_0", "MAGNET_", 1);
        inventoryItems[(int)i_type][1].setStates(new ItemShopState[]{
                ItemShopState.Available,ItemShopState.Available,ItemShopState.Available,
                ItemShopState.Available,ItemShopState.Available
            });

        inventoryItems[(int)i_type][1].setUpgradeStats(Stats.MagnetStrength, PlayerData.MagnetStrength);
        inventoryItems[(int)i_type][1].setPrices(PlayerData.MagnetPrices);
        inventoryItems[(int)i_type][1].setIcons(new string[] { "Magnet_B", "Magnet_B", "Magnet_B"});
				
		
		//MODS
		i_type = InventoryItemType.Mods;
		// Running slot index in the Mods row. Each block writes at mirror and then increments it,
		// so block order is slot order and the count must end at the row length of 22.
		int mirror = 0;
		// Premium item tied to IAPManager.ID_COIN_DOUBLER, which getInventoryItemWithPremiumID
		// uses to find it.
		inventoryItems[(int)i_type][mirror] = new InventoryItem(
		    LString.COIN_DOUBLER,
		    i_type, 
		    1,
		    null, 
		    X.EquipItem.CoinDoubler, 
		    "Content_3", 
		    "COIN_DOUBLER_", 
		    0);

		inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
		    ItemShopState.Available
		    });

        inventoryItems[(int)i_type][mirror].setUpgradeStats(Stats.CoinDoublerStrength, PlayerData.CoinDoublerStrength);
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.CoinDoublerPrices);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "coin_doubler", "coin_doubler", "coin_doubler"});
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_COIN_DOUBLER);
        mirror++;

        //CREDITS_3000
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.CREDITS_3000,
            i_type,
            10,
            null,
            X.EquipItem.Coins_3000,
            "Content_3",
            "CREDITS_3000_",
            0);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setUpgradeStats(Stats.CoinDoublerStrength, PlayerData.CoinDoublerStrength);
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.CoinDoublerPrices);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "coin-1", "Magnet_B", "Magnet_B" });
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_COINS_3000);
        mirror++;

        //CREDITS_7000
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.CREDITS_7000,
            i_type,
            10,
            null,
            X.EquipItem.Coins_7000,
            "Content_3",
            "CREDITS_7000_",
            0);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setUpgradeStats(Stats.CoinDoublerStrength, PlayerData.CoinDoublerStrength);
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.CoinDoublerPrices);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "coin-2", "Magnet_B", "Magnet_B" });
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_COINS_7000);
        mirror++;

        //CREDITS_25000
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.CREDITS_25000,
            i_type,
            10,
            null,
            X.EquipItem.Coins_25000,
            "Content_3",
            "CREDITS_25000_",
            0);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setUpgradeStats(Stats.CoinDoublerStrength, PlayerData.CoinDoublerStrength);
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.CoinDoublerPrices);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "coin-3", "Magnet_B", "Magnet_B" });
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_COINS_25000);
        mirror++;

        //CREDITS_70000
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.CREDITS_70000,
            i_type,
            10,
            null,
            X.EquipItem.Coins_70000,
            "Content_3",
            "CREDITS_70000_",
            0);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setUpgradeStats(Stats.CoinDoublerStrength, PlayerData.CoinDoublerStrength);
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.CoinDoublerPrices);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "coin-4", "Magnet_B", "Magnet_B" });
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_COINS_70000);
        mirror++;


        // Runs after the engine item exists because that item is passed as the argument.
        inventoryItems[(int)InventoryItemType.Armor][2].setRelativeIconsForItem(inventoryItems[(int)InventoryItemType.Engine][0]);

        //SKINS
        string skinEquipGroupID = "skin_equip";

        // The base skin sits in Mods slot 5, after the coin doubler and four packs. Each skin
        // passes its own slot index as the last constructor argument.
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_BASE,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Base,
            "Content_3",
            "SKIN_BASE_",
            mirror);

        // The base skin is the only skin that starts Purchased. It is also equipped by default and
        // has an empty texture suffix.
        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available | ItemShopState.Purchased
            });

        
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);


        
        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix(string.Empty);
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setEquippedByDefault(true);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_basic", "s_basic", "s_basic" });
        mirror++;

        //SKIN_DRACO
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_DRACO,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Draco,
            "Content_3",
            "SKIN_DRACO_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });
        
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_DRACO);
        
        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_draco");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_draco", "s_draco", "s_draco" });
        mirror++;

        //SKIN_FIRE
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_FIRE,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Fire,
            "Content_3",
            "SKIN_FIRE_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });
        
        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_FIRE);
        
        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_fire");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_fire", "s_fire", "s_fire" });
        mirror++;

        //SKIN_Skull_Alien
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_SKULL_ALIEN,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Skull_Alien,
            "Content_3",
            "SKIN_SKULL_ALIEN_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_SKULL_ALIEN);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_alien");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_skull_alien", "s_skull_alien", "s_skull_alien" });
        mirror++;

        //SKIN_Skull_Ram
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_SKULL_RAM,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Skull_Ram,
            "Content_3",
            "SKIN_SKULL_RAM_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_SKULL_RAM);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_devilram");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_skull_devilram", "s_skull_devilram", "s_skull_devilram" });
        mirror++;

        //SKIN_Skull_Human
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_SKULL_HUMAN,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Skull_Human,
            "Content_3",
            "SKIN_SKULL_HUMAN_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_SKULL_HUMAN);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_human");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_skull_human", "s_skull_human", "s_skull_human" });
        mirror++;

        //SKIN_ToxicFire
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_TOXIC_FIRE,
            i_type,
            1,
            null,
            X.EquipItem.Skin_ToxicFire,
            "Content_3",
            "SKIN_TOXIC_FIRE_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_TOXIC_FIRE);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_toxic");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_toxic_fire", "s_toxic_fire", "s_toxic_fire" });
        mirror++;

        //SKIN_Dallefen
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_DALLEFEN,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Dallefen,
            "Content_3",
            "SKIN_DALLEFEN_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_DALLEFEN);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_dallefen");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_dallefen", "s_dallefen", "s_dallefen" });
        mirror++;

        //SKIN_Black
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_BLACK,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Black,
            "Content_3",
            "SKIN_BLACK_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_BLACK);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_black");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_black", "s_black", "s_black" });
        mirror++;

        //SKIN_Blue
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_BLUE,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Blue,
            "Content_3",
            "SKIN_BLUE_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_BLUE);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_blue");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_blue", "s_blue", "s_blue" });
        mirror++;

        //SKIN_Green
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_GREEN,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Green,
            "Content_3",
            "SKIN_GREEN_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_GREEN);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_green");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_green", "s_green", "s_green" });
        mirror++;

        //SKIN_Orange
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_ORANGE,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Orange,
            "Content_3",
            "SKIN_ORANGE_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_ORANGE);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_orange");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_orange", "s_orange", "s_orange" });
        mirror++;

        //SKIN_Red
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_RED,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Red,
            "Content_3",
            "SKIN_RED_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_RED);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_red");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_red", "s_red", "s_red" });
        mirror++;

        //SKIN_Violet
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_VIOLET,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Violet,
            "Content_3",
            "SKIN_VIOLET_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_VIOLET);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_violet");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_violet", "s_violet", "s_violet" });
        mirror++;

        //SKIN_White
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_WHITE,
            i_type,
            1,
            null,
            X.EquipItem.Skin_White,
            "Content_3",
            "SKIN_WHITE_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_WHITE);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_white");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_white", "s_white", "s_white" });
        mirror++;

        //SKIN_Yellow
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_YELLOW,
            i_type,
            1,
            null,
            X.EquipItem.Skin_Yellow,
            "Content_3",
            "SKIN_YELLOW_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_YELLOW);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_yellow");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_yellow", "s_yellow", "s_yellow" });
        mirror++;

        //SKIN_DigitalCamo
        inventoryItems[(int)i_type][mirror] = new InventoryItem(
            LString.SKIN_DIGITAL_CAMO,
            i_type,
            1,
            null,
            X.EquipItem.Skin_DigitalCamo,
            "Content_3",
            "SKIN_DIGITAL_CAMO_",
            mirror);

        inventoryItems[(int)i_type][mirror].setStates(new ItemShopState[]{
            ItemShopState.Available
            });

        inventoryItems[(int)i_type][mirror].setPrices(PlayerData.SkinPrices);
        inventoryItems[(int)i_type][mirror].setPremium(true);
        inventoryItems[(int)i_type][mirror].setPremiumID(IAPManager.ID_SKIN_DIGITAL_CAMO);

        inventoryItems[(int)i_type][mirror].setEquippable(true);
        inventoryItems[(int)i_type][mirror].setSkinTextureSuffix("_digital");
        inventoryItems[(int)i_type][mirror].setEquipGroupID(skinEquipGroupID);
        inventoryItems[(int)i_type][mirror].setIcons(new string[] { "s_digital-camo", "s_digital-camo", "s_digital-camo" });
        // After this increment mirror is 22, equal to the Mods row length, so every slot is
        // filled.
        mirror++;

		//RESET TO DEFAULTS
		controlStyleSetting = ControlStyle.Relative;
		// Defaults are set before loadData, so a saved game overrides them and a first run keeps
		// Relative controls with sound and music on.
		soundsSetting = Setting.On;
		musicSetting = Setting.On;

        // Runs only after every slot is filled, because parseLoadedData copies saved state onto
        // existing items by EquipItem. The result is ignored, so a missing save leaves the
        // defaults above.
        loadData();


        // Started after loading, so it runs with the saved item states already applied.
        IAPManager.i.initialize();


        //Вычисление макс стат
        setupMaxStats();


        // Base ship weight before fitted parts are added at the end of this method.
        shipWeight = 5000;

        // -1 in a slot means no armor fitted there; the weight sum below skips such slots.
        armorUpgrade = new int[3];
        armorUpgrade[0] = -1;
        armorUpgrade[1] = -1;
        armorUpgrade[2] = -1;
        armorUpgradeWeight = new float[3, 3];
        armorUpgradeWeight[0, 0] = 500;
        armorUpgradeWeight[0, 1] = 1000;
        armorUpgradeWeight[0, 2] = 1500;
        armorUpgradeWeight[1, 0] = 500;
        armorUpgradeWeight[1, 1] = 1000;
        armorUpgradeWeight[1, 2] = 1500;
        armorUpgradeWeight[2, 0] = 500;
        armorUpgradeWeight[2, 1] = 1000;
        armorUpgradeWeight[2, 2] = 1500;

        primaryEquipped = -1;
        primaryUpgrade = new int[3];
        primaryUpgrade[0] = 0;
        primaryUpgrade[1] = 0;
        primaryUpgrade[2] = 0;
        // Row = weapon, column = upgrade level: row 1, column 2 holds 2800.
        primaryWeaponWeight = new float[3, 3];
        primaryWeaponWeight[0, 0] = 500;
        primaryWeaponWeight[0, 1] = 1000;
        primaryWeaponWeight[0, 2] = 1500;
        primaryWeaponWeight[1, 0] = 1800;
        primaryWeaponWeight[1, 1] = 2300;
        primaryWeaponWeight[1, 2] = 2800;
        primaryWeaponWeight[2, 0] = 3000;
        primaryWeaponWeight[2, 1] = 3200;
        primaryWeaponWeight[2, 2] = 3500;

        secondaryEquipped = -1;
        // Four secondary rows with all upgrade levels starting at 0, while secondaryEquipped
        // starts at -1.
        secondaryUpgrade = new int[4];
        secondaryUpgrade[0] = 0;
        secondaryUpgrade[1] = 0;
        secondaryUpgrade[2] = 0;
        secondaryUpgrade[3] = 0;
        secondaryWeaponWeight = new float[4, 3];
        secondaryWeaponWeight[0, 0] = 1000;
        secondaryWeaponWeight[0, 1] = 2000;
        secondaryWeaponWeight[0, 2] = 3000;
        secondaryWeaponWeight[1, 0] = 1000;
        secondaryWeaponWeight[1, 1] = 2000;
        secondaryWeaponWeight[1, 2] = 3000;
        secondaryWeaponWeight[2, 0] = 700;
        secondaryWeaponWeight[2, 1] = 800;
        secondaryWeaponWeight[2, 2] = 900;
        secondaryWeaponWeight[3, 0] = 700;
        secondaryWeaponWeight[3, 1] = 800;
        secondaryWeaponWeight[3, 2] = 900;

        engineEquipped = 0;
        engineUpgrade = new int[3];
        engineUpgrade[0] = 0;
        engineUpgrade[1] = 0;
        engineUpgrade[2] = 0;
        // Row = engine, column = upgrade level. The row index starts at engineEquipped, 0.
        engineTorque = new float[3, 3];
        engineTorque[0, 0] = 10000;
        engineTorque[0, 1] = 8000;
        engineTorque[0, 2] = 9000;
        engineTorque[1, 0] = 10000;
        engineTorque[1, 1] = 11000;
        engineTorque[1, 2] = 12000;
        engineTorque[2, 0] = 13000;
        engineTorque[2, 1] = 14000;
        engineTorque[2, 2] = 15000;

        // -1 means no shield or shield generator fitted.
        shieldUpgrade = -1;
        shieldGeneratorUpgrade = -1;

        shieldUpgradeValue = new float[3];
        shieldUpgradeValue[0] = 100;
        shieldUpgradeValue[1] = 300;
        shieldUpgradeValue[2] = 600;

        shieldWeight = new float[3];
        shieldWeight[0] = 500;
        shieldWeight[1] = 1500;
        shieldWeight[2] = 2500;

        shieldGeneratorUpgradeValue = new float[3];
        shieldGeneratorUpgradeValue[0] = 5;
        shieldGeneratorUpgradeValue[1] = 7.5f;
        shieldGeneratorUpgradeValue[2] = 10;

        shieldGeneratorWeight = new float[3];
        shieldGeneratorWeight[0] = 500;
        shieldGeneratorWeight[1] = 1500;
        shieldGeneratorWeight[2] = 2500;

        // вычисление стартового веса
        if (primaryEquipped > -1)
            shipWeight += primaryWeaponWeight[primaryEquipped, primaryUpgrade[primaryEquipped]];

        // Each table adds weight only when its index is not -1. With every index set to -1 above,
        // shipWeight ends at the base 5000. If primaryEquipped were 1 with primaryUpgrade[1] = 2,
        // the primary check before this one would add 2800.
        if (secondaryEquipped > -1)
            shipWeight += secondaryWeaponWeight[secondaryEquipped, secondaryUpgrade[secondaryEquipped]];

        if (shieldUpgrade > -1)
            shipWeight += shieldWeight[shieldUpgrade];

        if (shieldGeneratorUpgrade > -1)
            shipWeight += shieldGeneratorWeight[shieldGeneratorUpgrade];

        if (armorUpgrade[0] > -1)
            shipWeight += armorUpgradeWeight[0, armorUpgrade[0]];

        if (armorUpgrade[1] > -1)
            shipWeight += armorUpgradeWeight[1, armorUpgrade[1]];

        if (armorUpgrade[2] > -1)
            shipWeight += armorUpgradeWeight[2, armorUpgrade[2]];
    }
    /// <summary>
    /// For every item and every Stats index, takes the highest value across the item's levels and
    /// adds it to a category total. Weapon damage goes to Dmg; weapon, armor and shield weight go
    /// to Speed; armor and shield defense go to Armor; engine torque goes to Torque. A weapon with
    /// damage levels 4, 9, 14 adds 14 to Dmg. It adds without zeroing maxStatsSum, so it expects a
    /// freshly allocated array.
    /// </summary>
    public static void setupMaxStats()
    {
        maxStat = 0;

        int stats_i_count = System.Enum.GetNames(typeof(Stats)).Length;
        int inventoryItems_i_count = System.Enum.GetNames(typeof(X.InventoryItemType)).Length;

        for (int i = 0; i < inventoryItems_i_count; i++)
        {
            // Reads instance directly, so it must run after the singleton exists and every row
            // slot is filled; a null slot throws here.
            for (int j = 0; j < instance.inventoryItems[i].Length; j++)
            {
                InventoryItem item = instance.inventoryItems[i][j];

                for (int k = 0; k < stats_i_count; k++)
                {
                    // k runs over every Stats member, so getStats() must hold one per-level array
                    // for each of them.
                    int[] stat = item.getStats()[k];
                    // Reset per stat so each stat's maximum is taken only from its own levels.
                    maxStat = 0;

                    for (int h = 0; h < stat.Length; h++)
                    {
                        if (stat[h] > maxStat)
                        {
                            maxStat = stat[h];
                        }
                    }

                    // The magnet, coin doubler, coin packs and skins match no case and add
                    // nothing.
                    switch (item.getEquipItem())
                    {
                        case X.EquipItem.Minigun:
                        case X.EquipItem.Laser:
                        case X.EquipItem.Plasma:
                        case X.EquipItem.Rockets:
                            switch ((Stats)k)
                            {
                                case Stats.WeaponPrimaryDmg:
                                    maxStatsSum[(int)OverallStatType.Dmg] += maxStat;
                                    break;
                                case Stats.WeaponPrimaryWeight:
                                    maxStatsSum[(int)OverallStatType.Speed] += maxStat;
                                    break;
                            }
                            break;
                        case X.EquipItem.Armor_Cabin:
                        case X.EquipItem.Armor_Wings:
                        case X.EquipItem.Armor_Motor:
                            switch ((Stats)k)
                            {
                                case Stats.ArmorWeight:
                                    maxStatsSum[(int)OverallStatType.Speed] += maxStat;
                                    break;
                                case Stats.ArmorDefense:
                                    maxStatsSum[(int)OverallStatType.Armor] += maxStat;
                                    break;
                            }
                            break;
                        case X.EquipItem.Shields_Edge:
                        case X.EquipItem.Shields_Top:
                        case X.EquipItem.Shields_Front:
                            switch ((Stats)k)
                            {
                                case Stats.ShieldWeight:
                                    maxStatsSum[(int)OverallStatType.Speed] += maxStat;
                                    break;
                                case Stats.ShieldDefense:
                                    maxStatsSum[(int)OverallStatType.Armor] += maxStat;
                                    break;
                            }
                            break;
                        case X.EquipItem.Engines:
                            switch ((Stats)k)
                            {
                                case Stats.EngineTorque:
                                    maxStatsSum[(int)OverallStatType.Torque] += maxStat;
                                    break;
                            }
                            break;
                    }
                }
            }
        }
    }

    public static void printMaxStats()
    {
        for (int i = 0; i < maxStatsSum.Length; i++)
        {
        }
    }

    //SAVE LOAD MANAGMENT

    public static class SaveLoad
    {
        /// <summary>
        /// Static staging area between the live object and PlayerPrefs. saveData copies into it
        /// before writing, and loading fills it before parseLoadedData copies values out.
        /// </summary>
        public static ControlStyle controlStyle;
        public static Setting sounds;
        public static Setting music;
        public static int credits;
        public static int Level;
        public static int totalCoins;
        public static int totalKills;
        public static bool tutorial_1_completed;
        public static bool tutorial_2_completed;
        public static bool tutorial_3_completed;
        public static bool doubleCoins;
        public static bool firstScrollInShop;
        public static string equippedSkin;

        //===================

        public static List<InventoryItem> saveData = new List<InventoryItem>();
    }

    /// <summary>
    /// Binary save file that changeOldSaveFormatToNew reads and then deletes; current saves go to
    /// PlayerPrefs.
    /// </summary>
    private static string getSaveFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "save.dat");
    }

    /// <summary>
    /// One-time migration. If the binary file exists, it reads the file's objects in their fixed
    /// order, writes them as PlayerPrefs keys and deletes the file, so later starts skip this
    /// branch.
    /// </summary>
    private static void changeOldSaveFormatToNew()
    {
        if (File.Exists(getSaveFilePath()))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Open(getSaveFilePath(), FileMode.Open);

            // BinaryFormatter reads objects one after another from the same stream. Each
            // Deserialize call must match the next stored object in type and order, or the cast
            // throws.
            SaveLoad.saveData = (List<InventoryItem>)bf.Deserialize(file);

            List<InventoryItem> skinsArray = new List<InventoryItem>();
            // Keeps only the last 13 entries: with 20 entries this copies indices 7 to 19. A list
            // shorter than 13 makes the start index negative, and the indexer throws, which
            // nothing here catches.
            for (int i = SaveLoad.saveData.Count - 13; i < SaveLoad.saveData.Count; i++)
            {
                skinsArray.Add(SaveLoad.saveData[i]);
            }

            SaveLoad.saveData.Clear();
            SaveLoad.saveData = new List<InventoryItem>();

            // The kept entries are the only inventory data carried over. parseLoadedData later
            // matches them to live items by EquipItem.
            foreach (InventoryItem item in skinsArray)
            {
                SaveLoad.saveData.Add(item);
            }

            //RE-call deserializer!
            bf.Deserialize(file);

            // The result of the preceding Deserialize call is discarded. The values that follow
            // are read in stored order: control style, sounds, music, credits, level, kills,
            // coins, then the three tutorial flags.
            SaveLoad.controlStyle = (ControlStyle)((int)bf.Deserialize(file));
		    SaveLoad.sounds = (Setting)((int)bf.Deserialize(file));
		    SaveLoad.music = (Setting)((int)bf.Deserialize(file));
		    SaveLoad.credits = (int)bf.Deserialize(file);
		    SaveLoad.Level = (int)bf.Deserialize(file);
		    SaveLoad.totalKills = (int)bf.Deserialize(file);
		    SaveLoad.totalCoins = (int)bf.Deserialize(file);
		    SaveLoad.tutorial_1_completed = (bool)bf.Deserialize(file);
		    SaveLoad.tutorial_2_completed = (bool)bf.Deserialize(file);
		    SaveLoad.tutorial_3_completed = (bool)bf.Deserialize(file);
            try
            {
                // A stream that ends before this value throws here. The exception is swallowed and
                // doubleCoins keeps its current value.
                SaveLoad.doubleCoins = (bool)bf.Deserialize(file);
            }catch (Exception e)
            {
            }

            // Closed before File.Delete so the file is not held open while it is removed.
            file.Close();

            File.Delete(getSaveFilePath());

            // firstScrollInShop and equippedSkin are not read from the binary file, so whatever
            // SaveLoad currently holds for them is written.
            savePlayerPrefsFromSaveLoadData();
        }
    }
    /// <summary>
    /// Writes 'saveDataLen', then each staged item under keys prefixed
    /// 'inventory_item_&lt;index&gt;_', then the global settings under their own names. Item 3's
    /// first shop state, for example, goes to 'inventory_item_3_shopState_0'.
    /// </summary>
    private static void savePlayerPrefsFromSaveLoadData()
    {
        int SaveLoad_saveData_count = SaveLoad.saveData.Count;
        saveSetInt("saveDataLen", SaveLoad_saveData_count);

        for (int i = 0; i < SaveLoad_saveData_count; i++)
        {
            InventoryItem item = SaveLoad.saveData[i];
            string prefix = "inventory_item_" + i + "_";
            saveSetInt(prefix + "level", item.saveLoad_getLevel());
            saveSetInt(prefix + "levelProgress", item.saveLoad_getLevelProgress());
            saveSetInt(prefix + "equipItem", (int)item.getEquipItem());
            saveSetBool(prefix + "equipped", item.saveLoad_getEquipped());

            // PlayerPrefs holds only scalars, so the per-level states become one int key each plus
            // a length key.
            ItemShopState[] item_states = item.saveLoad_getShopStates();
            saveSetInt(prefix + "shopStatesLen", item_states.Length);
            for (int j = 0; j < item_states.Length; j++)
            {
                saveSetInt(prefix + "shopState_" + j, (int)item_states[j]);
            }
        }

        saveSetInt("controlStyle", (int)SaveLoad.controlStyle);
        saveSetInt("sounds", (int)SaveLoad.sounds);
        saveSetInt("music", (int)SaveLoad.music);
        saveSetInt("credits", SaveLoad.credits);
        saveSetInt("Level", SaveLoad.Level);
        saveSetInt("totalKills", SaveLoad.totalKills);
        saveSetInt("totalCoins", SaveLoad.totalCoins);
        saveSetBool("tutorial_1_completed", SaveLoad.tutorial_1_completed);
        saveSetBool("tutorial_2_completed", SaveLoad.tutorial_2_completed);
        saveSetBool("tutorial_3_completed", SaveLoad.tutorial_3_completed);
        saveSetBool("firstScrollInShop", SaveLoad.firstScrollInShop);
        saveSetString("equippedSkin", SaveLoad.equippedSkin);
        try
        {
            saveSetBool("doubleCoins", SaveLoad.doubleCoins);
        }
        catch (Exception e)
        {

        }
    }
    /// <summary>
    /// Reads back the keys savePlayerPrefsFromSaveLoadData writes. A missing key reads as 0, false
    /// or empty, so a partial save gives zeros rather than errors.
    /// </summary>
    private static void loadPlayerPrefsToSaveLoadData()
    {
        int SaveLoad_saveData_count = saveGetInt("saveDataLen");
        SaveLoad.saveData.Clear();
        SaveLoad.saveData = new List<InventoryItem>();
        for (int i = 0; i < SaveLoad_saveData_count; i++)
        {
            // Placeholder items only carry the loaded values until parseLoadedData copies them
            // onto the real catalogue items.
            InventoryItem newItem = InventoryItem.getDummyInventoryItem();
            SaveLoad.saveData.Add(newItem);
        }

        Debug.Log("saveDataLen: " + SaveLoad_saveData_count);
        Debug.Log("SaveLoad.saveData.Count: " + SaveLoad.saveData.Count);

        for (int i = 0; i < SaveLoad_saveData_count; i++)
        {
            InventoryItem item = SaveLoad.saveData[i];
            string prefix = "inventory_item_" + i + "_";
            item.saveLoad_setLevel(saveGetInt(prefix + "level"));
            item.saveLoad_setLevelProgress(saveGetInt(prefix + "levelProgress"));
            item.setEquipItem((EquipItem)saveGetInt(prefix + "equipItem"));
            item.saveLoad_setEquipped(saveGetBool(prefix + "equipped"));

            int item_states_len = saveGetInt(prefix + "shopStatesLen");
            // The array is set on the item, fetched back and filled in place. This relies on
            // saveLoad_getShopStates returning the same array that was just set.
            item.saveLoad_setShopStates(new ItemShopState[item_states_len]);
            ItemShopState[] item_states = item.saveLoad_getShopStates();
            for (int j = 0; j < item_states_len; j++)
            {
                item_states[j] = (ItemShopState)saveGetInt(prefix + "shopState_" + j);
            }
        }

        SaveLoad.controlStyle = (ControlStyle)saveGetInt("controlStyle");
        SaveLoad.sounds = (Setting)saveGetInt("sounds");
        SaveLoad.music = (Setting)saveGetInt("music");
        SaveLoad.credits = saveGetInt("credits");
        SaveLoad.Level = saveGetInt("Level");
        SaveLoad.totalKills = saveGetInt("totalKills");
        SaveLoad.totalCoins = saveGetInt("totalCoins");
        SaveLoad.tutorial_1_completed = saveGetBool("tutorial_1_completed");
        SaveLoad.tutorial_2_completed = saveGetBool("tutorial_2_completed");
        SaveLoad.tutorial_3_completed = saveGetBool("tutorial_3_completed");
        SaveLoad.firstScrollInShop = saveGetBool("firstScrollInShop");
        SaveLoad.equippedSkin = saveGetString("equippedSkin");
        try
        {
            SaveLoad.doubleCoins = saveGetBool("doubleCoins");
        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// Thin PlayerPrefs wrappers; the getters give 0, empty string or false for missing keys.
    /// </summary>
    private static void saveSetFloat(string key, float val)
    {
        PlayerPrefs.SetFloat(key, val);
    }
    private static float saveGetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key, 0);
    }

    private static void saveSetInt(string key, int val)
    {
        PlayerPrefs.SetInt(key, val);
    }
    private static int saveGetInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    private static void saveSetString(string key, string val)
    {
        PlayerPrefs.SetString(key, val);
    }
    private static string saveGetString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    /// <summary>
    /// Bools are stored as 1 or 0. On read only exactly 1 counts as true, so any other stored int
    /// reads false.
    /// </summary>
    private static void saveSetBool(string key, bool val)
    {
        PlayerPrefs.SetInt(key, val == true ? 1 : 0);
    }
    private static bool saveGetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1 ? true : false;
    }

    /// <summary>
    /// Migrates the binary file first, so a migrated save is visible at once to the 'credits'
    /// check. Returns false, with nothing changed, when no save exists.
    /// </summary>
    public static bool loadData()
    {
        changeOldSaveFormatToNew();
        if (PlayerPrefs.HasKey("credits"))
        {
            loadPlayerPrefsToSaveLoadData();

            parseLoadedData();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// For each live item, finds the first staged entry with the same EquipItem. It copies that
    /// entry's level, progress, shop states and equipped flag, reloads localizations and calls
    /// loadEquipToInventoryItems. Items with no staged entry keep their setUpgrades defaults, so
    /// catalogue entries absent from an old save still work. Cost is items times entries.
    /// </summary>
    public static void parseLoadedData()
    {

        int inventoryItems_i_count = System.Enum.GetNames(typeof(X.InventoryItemType)).Length;

        for (int i = 0; i < inventoryItems_i_count; i++)
        {
            for (int j = 0; j < instance.inventoryItems[i].Length; j++)
            {
                bool isFounded = false;
                foreach (InventoryItem iItem in SaveLoad.saveData)
                {
                    if (iItem.getEquipItem() == instance.inventoryItems[i][j].getEquipItem())
                    {
                        instance.inventoryItems[i][j].saveLoad_setLevel(iItem.saveLoad_getLevel());
                        instance.inventoryItems[i][j].saveLoad_setLevelProgress(iItem.saveLoad_getLevelProgress());
                        instance.inventoryItems[i][j].saveLoad_setShopStates(iItem.saveLoad_getShopStates());
                        instance.inventoryItems[i][j].saveLoad_setEquipped(iItem.saveLoad_getEquipped());
                        instance.inventoryItems[i][j].reloadLocalizations();
                        instance.inventoryItems[i][j].loadEquipToInventoryItems(iItem.getEquipItem());

                        isFounded = true;
						break;
                    }
				}
				
				if (isFounded)
				{

					
					continue;
				}
            }
        }
		// Reached through i, which during setUpgrades returns the existing instance instead of
		// starting setup again.
		i.controlStyleSetting = SaveLoad.controlStyle;
		i.soundsSetting = SaveLoad.sounds;
		i.musicSetting = SaveLoad.music;
		i.credits = SaveLoad.credits;
        Debug.Log("loading credits " + SaveLoad.credits);
		i.Level = SaveLoad.Level;
		i.totalKills = SaveLoad.totalKills;
		i.totalCoins = SaveLoad.totalCoins;
		i.tutorial_1_completed = SaveLoad.tutorial_1_completed;
		i.tutorial_2_completed = SaveLoad.tutorial_2_completed;
		i.tutorial_3_completed = SaveLoad.tutorial_3_completed;
        i.firstScrollInShop = SaveLoad.firstScrollInShop;
        InventoryItem.equippedSkin = SaveLoad.equippedSkin;
        doubleCoins = SaveLoad.doubleCoins;
    }


    // LOADING

    private static loading_ixnerix currentLoading = null;

    /// <summary>
    /// Creates the loading screen once and returns that same one until destroyLoading clears the
    /// cached reference.
    /// </summary>
    public static loading_ixnerix showLoading()
    {
        if (currentLoading == null)
        {
            currentLoading = loading_ixnerix.createScreen();
        }

        return currentLoading;
    }

    /// <summary>
    /// Only drops the cached reference and leaves the screen object itself untouched. The next
    /// showLoading creates a new screen.
    /// </summary>
    public static void destroyLoading()
    {
        currentLoading = null;
    }

    /// <summary>
    /// Stages every live item in type, then slot, order along with the global settings, and
    /// rewrites every key. The staged list holds the live items themselves. Item order in storage
    /// does not matter for loading, because parseLoadedData matches by EquipItem.
    /// </summary>
    public static void saveData()
    {
        SaveLoad.saveData.Clear();
        SaveLoad.saveData = new List<InventoryItem>();
        for (int i = 0; i < instance.inventoryItems.Length; i++)
        {
            for (int j = 0; j < instance.inventoryItems[i].Length; j++)
            {
                SaveLoad.saveData.Add(instance.inventoryItems[i][j]);
            }
        }
		SaveLoad.controlStyle = i.controlStyleSetting;
		SaveLoad.sounds = i.soundsSetting;
		SaveLoad.music = i.musicSetting;
		SaveLoad.credits = i.credits;
		SaveLoad.Level = i.Level;
		SaveLoad.totalKills = i.totalKills;
		SaveLoad.totalCoins = i.totalCoins;
		SaveLoad.tutorial_1_completed = i.tutorial_1_completed;
		SaveLoad.tutorial_2_completed = i.tutorial_2_completed;
		SaveLoad.tutorial_3_completed = i.tutorial_3_completed;
        SaveLoad.doubleCoins = doubleCoins;
        SaveLoad.firstScrollInShop = i.firstScrollInShop;
        SaveLoad.equippedSkin = InventoryItem.equippedSkin;

        savePlayerPrefsFromSaveLoadData();
    }

	/// <summary>
	/// Decided once in the constructor; no code in this class changes tutorialMode afterwards.
	/// </summary>
	public bool IsTutorial()
	{
		return tutorialMode;
	}

    [HideInInspector]
    public bool tutorialMode = false;
}
