/*
 * Checks how the saved game state behaves across simulated processes. The tests cover the first
 * access to X.i, which loads progress, items, purchasing, ads and analytics, as well as premium
 * purchases refused when unpaid or when the receipt fails the check. They also cover migrating an
 * old binary save, keeping progress across a restart, interstitial timing and a scheduled
 * notification. The constructor resets to a fresh process, so each test's first X.i access starts
 * loading anew.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Velnotia.Notifications;
using Xunit;

namespace Game.Tests
{
    public class GameStateTests : TestWorld
    {
        public GameStateTests()
        {
            // xUnit makes a new instance for every test, so this reset runs before each one.
            ShopParts.FreshProcess();
        }

        [Fact]
        public void TheFirstAccessStartsTheGameWithItsSavedProgress()
        {
            // The prefs are written before X.i is first touched, so the load reads these values.
            PlayerPrefs.SetInt("credits", 777);
            PlayerPrefs.SetInt("Level", 3);

            X game = X.i;
            Assert.Equal(777, game.credits);
            Assert.Equal(3, game.Level);
            Assert.False(game.IsTutorial());
            Assert.Equal("Maximus", game.inventoryItems[0][0].title);
            // Six item groups, e.g. three items in the first and 22 in the fourth.
            Assert.Equal(new[] { 3, 1, 3, 22, 2, 3 }, game.inventoryItems.Select(items => items.Length));
            Assert.True(IAPManager.i.isInitialized());
            Assert.Equal(0.99m, game.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_DRACO).getPremiumPrice());
            Assert.True(Advertisement.IsReady(game.staticAdID));
            Assert.True(GoogleAnalyticsTracking.i.ga.sessionStarted);
            Assert.Equal("Session", ((EventHitBuilder)GoogleAnalyticsTracking.i.ga.hits.Single()).eventCategory);
        }

        [Fact]
        public void PremiumItemsAreNotGrantedUnpaidNorForAReceiptThatFailsTheCheck()
        {
            X game = X.i;
            game.credits = 100;
            string[] items = { IAPManager.ID_SKIN_DRACO, IAPManager.ID_COIN_DOUBLER, IAPManager.ID_COINS_3000 };
            void Buy()
            {
                foreach (string id in items)
                    IAPManager.i.purchaseItemWithID(id, null);
                IAPManager.i.purchaseOfferWithID(IAPManager.ID_SPECIAL_OFFER_RECRUITER);
                Assert.Equal(100, game.credits);
                Assert.False(X.doubleCoins);
                Assert.False(game.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_DRACO).stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
                Assert.False(game.getInventoryItemWithPremiumID(IAPManager.ID_COIN_DOUBLER).stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
                Assert.Equal(0, PlayerPrefs.GetInt("showStaticAds"));
            }

            // The first round runs without a payment hook; the second approves payment, but the
            // receipt check still refuses the items.
            Buy();
            UnityPurchasing.hostPayment = product => true;
            try
            {
                Buy();
            }
            finally
            {
                // Cleared in finally, so later tests do not inherit the approving hook.
                UnityPurchasing.hostPayment = null;
            }
            // Four events, the number of purchase calls in one Buy round.
            Assert.Equal(4, GoogleAnalyticsTracking.i.ga.hits.OfType<EventHitBuilder>().Count(hit => hit.eventCategory == "Fake purchase"));
        }

        [Fact]
        public void AnOldSaveIsMigratedAndProgressIsSavedForTheNextRun()
        {
            var skins = new List<InventoryItem>();
            for (X.EquipItem skin = X.EquipItem.Skin_Black; skin <= X.EquipItem.Skin_Yellow; skin++)
            {
                InventoryItem item = InventoryItem.getDummyInventoryItem();
                item.setEquipItem(skin);
                item.saveLoad_setLevel(0);
                item.saveLoad_setShopStates(new[] { skin == X.EquipItem.Skin_Draco ? ItemShopState.Available | ItemShopState.Purchased : ItemShopState.Available });
                skins.Add(item);
            }
            string save = Path.Combine(dataPath, "save.dat");
            using (FileStream file = File.Create(save))
                foreach (object value in new object[] { skins, 0, (int)X.ControlStyle.Absolute, (int)X.Setting.Off, (int)X.Setting.On, 4321, 7, 120, 900, true, true, false, true })
                    new BinaryFormatter().Serialize(file, value);

            Assert.Equal(4321, X.i.credits);
            // The old save file is deleted once it has been migrated.
            Assert.False(File.Exists(save));
            Assert.Equal(new object[] { 7, 120, 900, X.ControlStyle.Absolute, X.Setting.Off, true, true },
                new object[] { X.i.Level, X.i.totalKills, X.i.totalCoins, X.i.controlStyleSetting, X.i.soundsSetting, X.i.tutorial_2_completed, X.doubleCoins });
            Assert.True(X.i.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_DRACO).stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
            Assert.False(X.i.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_FIRE).stateOfCurrentLevelHasFlag(ItemShopState.Purchased));

            X.i.normeraAddCredits(79);
            X.i.inventoryItems[0][0].buyBaseLevel(false);
            X.saveData();
            ShopParts.Restart(dataPath);
            // 4321 + 79 = 4400, so buying the base level with false did not change the credits.
            Assert.Equal(4400, X.i.credits);
            Assert.Equal(7, X.i.Level);
            Assert.True(X.i.inventoryItems[0][0].stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
            Assert.True(X.i.getInventoryItemWithPremiumID(IAPManager.ID_SKIN_DRACO).stateOfCurrentLevelHasFlag(ItemShopState.Purchased));
        }

        [Fact]
        public void AnInterstitialShowsAfterItsIntervalUnlessAdsAreOffAndTheLevelEndIsNotified()
        {
            UiParts.Hangar();
            // The argument counts seconds played toward the interstitial.
            X.i.updateInterstitial(100); // seconds played
            Run(0.1f);
            Assert.Equal(100f, X.i.lastInterstitial);
            X.i.updateInterstitial(30);
            Run(0.1f);
            // Another 30 seconds takes the counter to 0. With showStaticAds set to 1, the next 200
            // seconds accumulate and stay.
            Assert.Equal(0f, X.i.lastInterstitial);
            PlayerPrefs.SetInt("showStaticAds", 1); // ads bought off
            X.i.updateInterstitial(200);
            Run(0.1f);
            Assert.Equal(200f, X.i.lastInterstitial);

            X.i.Create7DayNotification(5);
            NotificationInstance notification = AndroidNotifications.scheduled.Single(n => n.id == 888);
            Assert.Equal("Level 5 is waiting", notification.title);
            // Six days and 23 hours.
            Assert.Equal(new TimeSpan(6, 23, 0, 0), notification.delay);
        }
    }
}
