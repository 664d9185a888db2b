/*
 * Drives the hangar shop from end to end. ShopParts builds the engine objects and prefabs the shop
 * reads, and the tests then tap rows and check credits, item levels, ship stats, shown models and
 * saved choices. Each test's constructor runs after TestWorld's, so FreshProcess clears static
 * state on an engine world that has just been reset. Click is only used after Shop has built the
 * shop's rows. Restart keeps the same dataPath, and the skin test relies on that to see its choice
 * kept. SaveDate writes dates in the form the offer test then reads back.
 */
using System;
using System.Reflection;
using UnityEngine;
using Velnotia.Notifications;
using Xunit;

namespace Game.Tests
{
    /// The host's part for the shop's tests: the hangar scene with the shop open and the prefabs the shop makes.
    internal static class ShopParts
    {
        /// What a new process starts with: the store not yet started, no skin grouped or equipped, nothing scheduled.
        public static void FreshProcess()
        {
            // Static fields outlive a test object, so each one is reset here. Otherwise a skin
            // grouped or equipped, or a notification scheduled, in one test would still be there
            // in the next.
            IAPManager.i = null;
            InventoryItem.inventoryItemsWithGroup.Clear();
            InventoryItem.equippedSkin = string.Empty;
            X.doubleCoins = false;
            AndroidNotifications.scheduled.Clear();
        }

        /// Quits and starts the game again on the same device: a new world and game state over the same files.
        public static void Restart(string dataPath)
        {
            EngineHost.Reset(dataPath);
            // Sets X's non-public static instance field to null through reflection, the same step
            // TestWorld's constructor takes. This way no object from before the restart survives
            // in it.
            typeof(X).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Statics are cleared as well, because a real restart of the process would find them
            // empty.
            FreshProcess();
        }

        /// The children and components a scene script's serialized fields name, made where the host set none.
        public static T Wire<T>(T script) where T : Component
        {
            // Only public instance fields declared on T itself are looked at, so inherited fields
            // are left as they are. A field the host has already set keeps its value.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                if (f.GetValue(script) == null && (f.FieldType == typeof(GameObject) || f.FieldType.IsSubclassOf(typeof(Component))))
                {
                    // The child is named after the field, and Child reuses an existing object at
                    // that path. For a component-typed field, a component of exactly the field's
                    // type is added to that child.
                    GameObject child = UiParts.Child(script.gameObject, f.Name);
                    f.SetValue(script, f.FieldType == typeof(GameObject) ? child : (object)child.AddComponent(f.FieldType));
                }
            return script;
        }

        /// The shop as the main menu opens it: the hangar, the ship's models, the UI_Shop objects ShopScript reads
        /// and the prefabs it instantiates; one frame run.
        public static ShopScript Shop()
        {
            // The hangar is built and woken before any shop object, as it is in the main menu.
            UiParts.Hangar();
            // Each Prefab call registers an object under the path the shop loads. The list item
            // gets a collider, a title text and its own wired fields.
            GameObject listItem = UiParts.Prefab("prefabs/shop/shop_list_item");
            listItem.AddComponent<BoxCollider>().size = new Vector3(600, 120, 1);
            listItem.AddComponent<ChangeGraphicsToDIsabled>();
            UiParts.Add<tk2dTextMesh>(listItem, "title");
            ShopListItem item = Wire(listItem.AddComponent<ShopListItem>());
            // The main and overlay level gauges get five tiles each, named tile_1 through tile_5.
            for (int i = 1; i <= 5; i++)
            {
                UiParts.Add<tk2dSprite>(item.gauge_main_level, "tile_" + i);
                UiParts.Add<tk2dSprite>(item.gauge_main_level_overlay, "tile_" + i);
            }
            // A tap on the upgrade button sends upgradeButtonClicked to the row's object, which is
            // the route HostClick in Click takes.
            Button(item.upgradeButton.AddComponent<tk2dUIItem>(), listItem, "upgradeButtonClicked");
            UiParts.Prefab("prefabs/ui/CreditsText").AddComponent<tk2dTextMesh>();
            UiParts.Prefab("prefabs/shop/sparkles_particles").AddComponent<ParticleSystem>();
            UiParts.Prefab("prefabs/shop/disassemble_particles").AddComponent<ParticleSystem>();
            UiParts.Window<TextWindow>("prefabs/ui/TextWindow");

            // Child makes hangarModel_new_anim as a new root with raketa under it. The Animation
            // on raketa holds the two clips, each one second long.
            GameObject ship = UiParts.Child(new GameObject("hangarModel_new_anim"), "raketa");
            Animation models = ship.AddComponent<Animation>();
            models.AddClip(new AnimationClip { length = 1 }, "weapons_leaving");
            models.AddClip(new AnimationClip { length = 1 }, "armor_arriving");
            // The leaving and arriving parents sit beside raketa, under the same root.
            UiParts.Child(ship.transform.parent.gameObject, "leaving_animation_parent");
            UiParts.Child(ship.transform.parent.gameObject, "arriving_animation_parent");
            // For each item with a non-null model prefix P, children P1, P2 and P3 are made under
            // raketa. When the prefix is null, the loop condition stops before level 1 and nothing
            // is made.
            foreach (InventoryItem[] items in X.i.inventoryItems)
                foreach (InventoryItem inventoryItem in items)
                    for (int level = 1; level <= 3 && inventoryItem.getModelParentPrefix() != null; level++)
                        UiParts.Child(ship, inventoryItem.getModelParentPrefix() + level);

            // UI_Shop is built inactive so that ShopScript wakes only once every child and field
            // below is in place, at root.SetActive(true).
            GameObject root = UiParts.Dormant("UI_Shop");
            root.AddComponent<Animation>().AddClip(new AnimationClip { length = 1 }, "ui_shop_opening");
            UiParts.Child(root, "shop_menu_parent");
            UiParts.Child(root, "btn_credit_purchase_parent/parent");
            UiParts.Child(root, "TopMask");
            UiParts.Add<tk2dUIMask>(root, "BottomMask");
            UiParts.Child(root, "table_top_shadow");
            GameObject area = UiParts.Child(root, "shop_content_scroll_area");
            area.AddComponent<BoxCollider>().size = new Vector3(600, 800, 1);
            tk2dUIScrollableArea scroll = area.AddComponent<tk2dUIScrollableArea>();
            // Makes four content containers, Content_0 to Content_3, matching the four tab buttons
            // wired below.
            for (int c = 0; c < 4; c++)
                UiParts.Child(area, "Content_" + c);
            // The scroll area starts on Content_0.
            scroll.contentContainer = area.transform.Find("Content_0").gameObject;
            scroll.scrollBar = UiParts.Add<tk2dUIScrollbar>(area, "scrollbar");
            // The scrollbar object gets both the scrollbar component and a collider, then its
            // sliced background and its thumb start marker.
            UiParts.Add<BoxCollider>(area, "scrollbar");
            UiParts.Sliced(area, "scrollbar/Background");
            UiParts.Child(area, "scrollbar/ThumbStartPos");
            area.AddComponent<ScrollContent>();
            // Wire runs after the children above exist, so a field whose name matches an existing
            // path reuses that object instead of getting a new one.
            ShopScript shop = Wire(root.AddComponent<ShopScript>());
            // Each of the damage, armor and speed panels gets label, value and value_up texts,
            // nine text meshes in all.
            foreach (GameObject value in new[] { shop.damageUpgrade, shop.armorUpgrade, shop.speedUpgrade })
                foreach (string text in new[] { "label", "value", "value_up" })
                    UiParts.Add<tk2dTextMesh>(value, text);
            UiParts.Child(shop.coinsParentObject, "parent/ButtonGraphic");
            // Each tab button gets a CustomToggleButton on its own object, and a tap sends
            // ButtonClicked there.
            foreach (tk2dUIItem tab in new[] { shop.tabBtnVessel, shop.tabBtnWeapons, shop.tabBtnShields, shop.tabBtnMods })
                Button(tab, tab.gameObject.AddComponent<CustomToggleButton>().gameObject, "ButtonClicked");
            // Waking the root starts ShopScript with everything in place. A menuMainScript on a
            // dormant cam_obj is then handed to it, and one 0.02 s step runs the first frame.
            root.SetActive(true);
            shop.setMainMenuScript(UiParts.Dormant("cam_obj").AddComponent<menuMainScript>());
            EngineHost.Step(0.02f);
            return shop;
        }

        /// <summary>
        /// Points a tk2d button's click at a target object and sets the message name sent there.
        /// </summary>
        static void Button(tk2dUIItem button, GameObject target, string message)
        {
            button.sendMessageTarget = target;
            button.SendMessageOnClickMethodName = message;
        }

        /// Taps the item's button in its shop row and waits until the ship's parts have changed.
        public static void Click(InventoryItem item)
        {
            // 150 steps of 0.02 s make 3 seconds of game time, longer than each one-second clip
            // the ship plays.
            item.getShopListItemParentObject().upgradeButton.GetComponent<tk2dUIItem>().HostClick();
            for (int frame = 0; frame < 150; frame++)
                EngineHost.Step(0.02f);
        }
    }

    public class ShopTests : TestWorld
    {
        /// <summary>
        /// TestWorld's constructor has already run here, so the statics are cleared on a freshly
        /// reset engine.
        /// </summary>
        public ShopTests()
        {
            ShopParts.FreshProcess();
            PlayerPrefs.SetInt("tutorialLevel", 1); // the tutorial was played
        }

        [Fact]
        public void AnItemIsBoughtWithCreditsOnlyWhenTheyAreEnough()
        {
            // Credits equal exactly the first minigun price. Buying the first item therefore
            // leaves 0, and the second item cannot be paid for.
            X.i.credits = PlayerData.MinigunPrices[0];
            ShopParts.Shop();
            InventoryItem maximus = X.i.inventoryItems[0][0], protector = X.i.inventoryItems[0][1];
            int damage = X.i.getCurrentDmg(), speed = X.i.getCurrentSpeed();

            ShopParts.Click(maximus);
            Assert.Equal(0, X.i.credits);
            Assert.True(maximus.stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
            // Damage and speed are checked against the values read before the click: damage gains
            // the minigun's first damage times 20, and speed loses its first weight.
            Assert.Equal(damage + PlayerData.MinigunDmg[0] * 20, X.i.getCurrentDmg());
            Assert.Equal(speed - PlayerData.MinigunWeight[0], X.i.getCurrentSpeed());
            Assert.NotNull(GameObject.Find("raketa/Ship_minigun_1"));

            ShopParts.Click(protector);
            // With 0 credits left, the second purchase fails, the item stays unpurchased, and the
            // text window shows the not-enough message.
            Assert.False(protector.stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
            Assert.Equal("Not enough credits", UiParts.TextOf("TextWindow(Clone)/ScrollableArea_Vertical/Content/text"));
        }

        [Fact]
        public void UpgradesGoStepByStepToMaxedAndTheShipFollows()
        {
            // Starts with a balance large enough that credits do not block any step in this test.
            X.i.credits = 100000;
            ShopScript shop = ShopParts.Shop();
            InventoryItem avenger = X.i.inventoryItems[0][2], engines = X.i.inventoryItems[4][0], cockpit = X.i.inventoryItems[2][0];

            ShopParts.Click(avenger);
            // The first click moves progress within the level to 1 and charges LaserPrices[1].
            // Damage becomes LaserDmg[1] times 10.
            Assert.Equal(1, avenger.getCurrentLevelProgress());
            Assert.Equal(100000 - PlayerData.LaserPrices[1], X.i.credits);
            Assert.Equal(PlayerData.LaserDmg[1] * 10, X.i.getCurrentDmg());
            // Steps 2 to 14 are thirteen more clicks, fourteen in all. They leave the item at
            // level 2 with its button reading Maxed, and the later LaserDmg[14] check confirms
            // that step 14 is the last.
            for (int step = 2; step < 15; step++)
                ShopParts.Click(avenger);
            Assert.Equal(2, avenger.getCurrentLevel());
            Assert.Equal("Maxed", avenger.getShopListItemParentObject().upgradeButtonText.text);
            // A click on a maxed item must not charge anything.
            int credits = X.i.credits;
            ShopParts.Click(avenger);
            Assert.Equal(credits, X.i.credits);
            // GameObject.Find only sees active objects, so these lines check that the level-3
            // model is shown and the level-1 model is hidden.
            Assert.NotNull(GameObject.Find("raketa/Ship_plasma_3"));
            Assert.Null(GameObject.Find("raketa/Ship_plasma_1"));

            // Opens the vessel tab, whose rows are clicked next.
            shop.tabBtnVessel.HostClick();
            // Five clicks take the engines to level 1 with torque EnginesTorque[5], and one click
            // buys the cockpit's first level.
            for (int step = 1; step <= 5; step++)
                ShopParts.Click(engines);
            ShopParts.Click(cockpit);
            Assert.Equal(1, engines.getCurrentLevel());
            Assert.Equal(PlayerData.EnginesTorque[5], X.i.getCurrentTorque());
            Assert.Equal(PlayerData.ArmorCockpitDefense[0], X.i.getCurrentArmor());
            Assert.Equal(PlayerData.LaserDmg[14] * 10, X.i.getCurrentDmg());
            // Speed is expected to be the engine torque minus the weights of the maxed laser and
            // the cockpit.
            Assert.Equal(PlayerData.EnginesTorque[5] - PlayerData.LaserWeight[14] - PlayerData.ArmorCockpitWeight[0], X.i.getCurrentSpeed());
        }

        [Fact]
        public void OnlyABoughtSkinIsEquippedAndTheChoiceIsSaved()
        {
            // Both skins are looked up by their store ids, and only draco is bought beforehand,
            // through buyBaseLevel(false).
            InventoryItem draco = X.i.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_DRACO);
            InventoryItem fire = X.i.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_FIRE);
            draco.buyBaseLevel(false); // bought in the store before
            ShopScript shop = ShopParts.Shop();
            // Opening the mods tab turns its toggle on, turns the weapons toggle off and makes
            // Content_3 current.
            shop.tabBtnMods.HostClick();
            Assert.True(shop.tabBtnMods.GetComponent<CustomToggleButton>().isOn);
            Assert.False(shop.tabBtnWeapons.GetComponent<CustomToggleButton>().isOn);
            Assert.Equal("Content_3", ShopScript.currentContainer);

            // Tapping a skin that has not been bought neither buys it nor equips it.
            ShopParts.Click(fire);
            Assert.False(fire.isEquipped() || fire.stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
            // Tapping the bought skin equips it, sets equippedSkin to _draco and shows Equipped on
            // its row. The basic skin, entry 5 of the mods group, goes back to offering Equip.
            ShopParts.Click(draco);
            Assert.True(draco.isEquipped());
            Assert.Equal("_draco", InventoryItem.equippedSkin);
            Assert.Equal("Equipped", draco.getShopListItemParentObject().upgradeButtonText.text);
            InventoryItem basic = X.i.inventoryItems[(int)X.InventoryItemType.Mods][5];
            Assert.False(basic.isEquipped());
            Assert.Equal("Equip", basic.getShopListItemParentObject().upgradeButtonText.text);
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), hangarScript.instance.uvCabin2MeshRend.materials[0].GetColor("_Color"));

            // The shop is hidden before the restart. Afterwards the same dataPath is read again,
            // and the draco skin must still be equipped.
            shop.Hide();
            ShopParts.Restart(dataPath);
            Assert.True(X.i.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_DRACO).isEquipped());
            Assert.Equal("_draco", InventoryItem.equippedSkin);
        }

        [Fact]
        public void OnlyTheSkinOfTheSavedChoiceIsEquippedAndARowsButtonGreysAndComesBack()
        {
            ShopParts.Shop(); // the hangar's start equips the saved skin: the basic one
            InventoryItem maximus = X.i.inventoryItems[0][0];
            Assert.True(X.i.inventoryItems[(int)X.InventoryItemType.Mods][5].isEquipped());
            Assert.False(maximus.isEquipped());

            ShopListItem row = maximus.getShopListItemParentObject();
            // Both shaders exist before the row changes its graphics. The disabled state is
            // expected to use the desaturate shader, and enabling is expected to bring back the
            // original one.
            Shader normal = new Shader("tk2d/BlendVertexColor");
            new Shader("Custom/gui_desaturate_tint");
            // Adds a graphic child with its own material to the row's upgrade button, so the swap
            // has something to act on.
            MeshRenderer graphic = UiParts.Add<MeshRenderer>(row.upgradeButton, "graphic");
            graphic.material = new Material(normal);
            row.setButtonGraphicsToDisabled();
            Assert.Equal("Custom/gui_desaturate_tint", graphic.material.shader.name);
            row.setButtonGraphicsToEnabled(); // as the store does once the item is paid
            Assert.Equal(normal, graphic.material.shader);

            // The avenger is set to level 2 and made premium, then its texts are reloaded, and its
            // level text must come out non-empty.
            InventoryItem avenger = X.i.inventoryItems[0][2]; // an item of several parts a level, made premium
            avenger.saveLoad_setLevel(2);
            avenger.setPremium(true);
            avenger.reloadLocalizations(); // as loading the saved progress does
            Assert.False(string.IsNullOrEmpty(avenger.getCurrentLevelText()));
        }

        [Fact]
        public void AModelsOutlineIsBuiltOnceFromItsMeshesInTheOutlineColour()
        {
            // Diffuse is created first because the outline copies are expected to use it.
            Shader diffuse = new Shader("Diffuse");
            GameObject model = new GameObject("Ship_minigun_1");
            GameObject barrel = UiParts.Child(model, "barrel");
            // Child makes barrel/mount/tip, and mount holds no mesh, so the outline has to reach a
            // mesh two levels below barrel.
            GameObject tip = UiParts.Child(barrel, "mount/tip"); // an empty grouping object between them
            foreach (GameObject part in new[] { barrel, tip })
            {
                // Each part gets a one-triangle mesh with normals set. The test only checks that
                // the outline's vertices differ from the source's.
                part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, normals = new[] { Vector3.up, Vector3.up, Vector3.up }, triangles = new[] { 0, 1, 2 } };
                part.AddComponent<MeshRenderer>();
            }
            CreateObjectForOutline outline = model.AddComponent<CreateObjectForOutline>();
            outline.create();
            // The outline lives under a child named OUTLINE_OBJ_NAME and holds one mesh copy per
            // source mesh, two here.
            MeshFilter[] shell = model.transform.Find(CreateObjectForOutline.OUTLINE_OBJ_NAME).GetComponentsInChildren<MeshFilter>();
            Assert.Equal(2, shell.Length);
            Assert.All(shell, copy => Assert.Equal(diffuse, copy.GetComponent<MeshRenderer>().materials[0].shader));
            Vector3[] inflated = shell[0].sharedMesh.vertices;
            Assert.NotEqual(barrel.GetComponent<MeshFilter>().sharedMesh.vertices, inflated);
            // A second create must leave the first copy's vertices as they were.
            outline.create();
            Assert.Equal(inflated, shell[0].sharedMesh.vertices);
        }

        [Fact]
        public void TheSpecialOfferIsMadeKeptAndExpiresAndItsNotificationIsScheduled()
        {
            // Level 6, five fails and a last play eight days ago are the conditions the new hangar
            // starts from. On start it schedules notification 999 with a delay of 6 days 23 hours
            // and stores offerType 4.
            X.i.Level = 6;
            PlayerPrefs.SetInt("failCount", 5);
            // SaveDate stores the date as six integer keys, lastPlayed.Year through
            // lastPlayed.Second.
            SaveDate("lastPlayed", DateTime.Now.AddDays(-8));
            hangarScript hangar = UiParts.Hangar();
            NotificationInstance notification = AndroidNotifications.scheduled.Find(n => n.id == 999);
            Assert.Equal(new TimeSpan(6, 23, 0, 0), notification.delay);
            Assert.Equal(4, PlayerPrefs.GetInt("offerType"));
            Assert.False(hangar.IsOfferExpirated());

            // The offer panel is built dormant, wired and given to the hangar, then woken and run
            // for 0.1 s before CreateOffer shows it.
            GameObject offer = UiParts.Dormant("special_offer");
            hangar.specialOffer = ShopParts.Wire(offer.AddComponent<SpecialOffer>());
            offer.SetActive(true);
            Run(0.1f);
            hangar.CreateOffer();
            Assert.True(offer.activeSelf);
            Assert.Equal("Wing commander pack", hangar.specialOffer._txtPackTitle.text);
            Assert.Equal("Buy 0.99 USD", hangar.specialOffer._txtBuy.text);

            // Loading first_scene and building a new hangar reads the offer back. The type and the
            // expiration (within a second) must match, and 999 must not be scheduled again.
            DateTime expiration = hangar.offerExpiration;
            Application.LoadLevelAsync("first_scene");
            hangar = UiParts.Hangar();
            Assert.Equal(4, PlayerPrefs.GetInt("offerType"));
            Assert.Equal(expiration, hangar.offerExpiration, TimeSpan.FromSeconds(1));
            Assert.DoesNotContain(AndroidNotifications.scheduled, n => n.id == 999);

            // With the expiration a minute in the past, the next hangar changes offerType to 2.
            SaveDate("offerExpiration", DateTime.Now.AddMinutes(-1));
            Application.LoadLevelAsync("first_scene");
            UiParts.Hangar();
            Assert.Equal(2, PlayerPrefs.GetInt("offerType"));
        }

        static void SaveDate(string name, DateTime date)
        {
            // Each part is read by name through reflection on DateTime, so Month becomes the key
            // name.Month. Milliseconds are not stored, which is why the reloaded expiration is
            // compared with a one-second tolerance.
            foreach (string part in new[] { "Year", "Month", "Day", "Hour", "Minute", "Second" })
                PlayerPrefs.SetInt(name + "." + part, (int)typeof(DateTime).GetProperty(part).GetValue(date));
        }
    }
}
