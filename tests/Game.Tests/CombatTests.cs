/*
 * Combat tests each build a flight scene in code, set up their objects, call scene.Wake, then run
 * the game for stretches of seconds with Run and check pools, health, credits and the overlays.
 * Scene fills in the shot, enemy, coin and mine prefabs that the Pool hands out, and the helpers
 * below add coins, collision checks, scout waves and enemy guns. Active counts only the pooled
 * objects in use, so an enemy sent back to the pool drops out of it. The static X.doubleCoins flag
 * is shared by every test and is reset in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CombatTests : TestWorld
    {
        /// The flight scene with the prefabs the pools take: 2D shots, a scout, coins and a mine.
        static FlightScene Scene(out Pool pool)
        {
            var scene = new FlightScene();
            // Player shots are plasma, minigun and laser in that order; the enemy shots are four
            // prefabs, and the third is named missile.
            scene.cmn.playerShots = new[] { Shot(scene, "plasma"), Shot(scene, "minigun"), Shot(scene, "laser") };
            scene.cmn.shots = new[] { Shot(scene, "shot_1"), Shot(scene, "shot_2"), Shot(scene, "missile"), Shot(scene, "shot_4") };
            GameObject scout = scene.Asset<EnemyScript>("scout");
            // new AudioClip[1] is one slot holding null, so the scout has a sound list of length
            // one but no clip in it.
            scout.AddComponent<CommonEnemy>().soundClip = new AudioClip[1];
            Collider2D(scout, CollisionDetectionType.POSITION);
            GameObject mine = scene.Asset<Mine>("mine");
            Collider2D(mine, CollisionDetectionType.POSITION);
            pool = scene.cmn.GetComponent<Pool>();
            pool.enemies = new[] { scout };
            // Slot 1 stays null, so only the credit coin at 0 and the repair coin at 2 exist as
            // prefabs.
            pool.credits = new[] { Coin(scene, "coin", CreditType.CREDIT), null, Coin(scene, "repair", CreditType.HP) };
            pool.mine = mine;
            return scene;
        }

        static GameObject Shot(FlightScene scene, string name)
        {
            GameObject shot = scene.Asset<tk2dSprite>(name);
            shot.AddComponent<BoxCollider>();
            shot.AddComponent<_2Dshot>();
            return shot;
        }

        static GameObject Coin(FlightScene scene, string name, CreditType type)
        {
            GameObject coin = scene.Asset<Credit>(name);
            coin.GetComponent<Credit>().type = type;
            return coin;
        }

        /// <summary>
        /// Every object that must collide gets one of these with a 60 by 60 box; enemies, the mine
        /// and the tower use POSITION, and the ship uses PLAYER.
        /// </summary>
        static void Collider2D(GameObject go, CollisionDetectionType type)
        {
            check2Dcollision collision = go.AddComponent<check2Dcollision>();
            collision.collisionType = type;
            collision.colliderBounds = new Vector2(60, 60);
        }

        /// A wave of scouts in line abreast waiting in the level above the ship.
        static WaveScript Wave(FlightScene scene, int count, BonusType bonus, params GestureStruct[] gestures)
        {
            GameObject wave = UiParts.Child(scene.root, "segment/wave");
            UiParts.Child(wave, "spawnPoint");
            wave.transform.position = new Vector3(0, 0, 3000);
            WaveScript script = wave.AddComponent<WaveScript>();
            script.wave_manager = scene.Asset<WaveManager>("wave_manager");
            script.waveType = WaveType.F_2;
            script.WAVE_COUNT = count;
            script.waveSpeed = 1;
            script.bonusType = bonus;
            script.formationId = 7;
            script.GestureList = new List<GestureStruct>(gestures);
            return script;
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive skips inactive objects, so pooled items
        /// waiting for reuse are not counted.
        /// </summary>
        static T[] Active<T>(Pool pool)
        {
            return pool.gameObject.GetComponentsInChildren<T>();
        }

        [Fact]
        public void WhileTheFingerIsDownShotsFlyUpFromTheGunAndDamageWhatTheyPass()
        {
            FlightScene scene = Scene(out Pool pool);
            scene.cam.primaryWeapons[3].transform.position = scene.player.transform.position; // the gun sits on the ship
            UiParts.Add<gunManager>(scene.root, "guns_on").transform.position = new Vector3(0, 0, -10000);
            GameObject tower = UiParts.Child(scene.root, "tower");
            tower.transform.position = new Vector3(0, 0, 3000);
            DestructablePart part = tower.AddComponent<DestructablePart>();
            part.health = 10000;
            Collider2D(tower, CollisionDetectionType.POSITION);
            scene.Wake();
            Run(1);
            // Health is read after a first second with no touch, and the empty pool check shows
            // nothing fired, so only damage from later shots counts.
            float health = part.health;
            Assert.Empty(Active<_2Dshot>(pool));

            // A touch in the Moved phase stands for a finger held on the screen during the next
            // 0.3 s.
            EngineHost.SetTouches(new Touch { position = new Vector2(360, 300), phase = TouchPhase.Moved });
            Run(0.3f);
            // The gun's height in screen pixels; a shot more than 100 pixels above it has left the
            // gun and is travelling up.
            float gunY = Camera.main.WorldToScreenPoint(scene.cam.player_gun.transform.position).y;
            Assert.Contains(Active<_2Dshot>(pool), s => s._transform.position.y > gunY + 100);
            Run(1);
            Assert.True(part.health < health);
            // the shot explosions come from the enemy explosions' pool, at the shot's place in front of the camera
            Assert.Equal(1f, GameObject.Find("explosion(Clone)").transform.position.z);
        }

        [Fact]
        public void AWaveOnScreenSpawnsItsFormationThatTurnsAndItsLastKillGivesTheBonus()
        {
            FlightScene scene = Scene(out Pool pool);
            // Three scouts with an HP bonus and one gesture that spins them by 90 degrees.
            Wave(scene, 3, BonusType.BONUS_HP, new GestureStruct { gesture = WaveGesture.SPIN, value = 90 });
            WaveScript later = UiParts.Add<WaveScript>(scene.root, "segment/later_wave"); // a wave of a later level
            later.ActiveLevel = 5;
            later.transform.position = new Vector3(0, 0, 3000);
            scene.Wake();
            // The text Printed returns for this half second must not mention WaveScript, so waking
            // both waves writes nothing about them.
            Assert.DoesNotContain("WaveScript", Printed(() => Run(0.5f)));
            EnemyScript[] scouts = Active<EnemyScript>(pool);
            Assert.Equal(3, scouts.Length);
            // totalEnemies counts only this wave's three scouts; the later wave has added none.
            Assert.Equal(3, scene.cmn.totalEnemies);

            Run(1.5f);
            // After 1.5 s more, the spin gesture has turned each scout's stored origin rotation
            // and its transform to 90 degrees about y, within one decimal place.
            Assert.All(scouts, s => Assert.Equal(90, s.originRotation.y, 1));
            Assert.All(scouts, s => Assert.Equal(90, s.transform.eulerAngles.y, 1));
            scouts[1].hit(1000);
            scouts[2].hit(1000);
            Run(0.2f);
            // Two of three kills drop no repair coin, because the bonus waits for the whole wave.
            Assert.DoesNotContain(Active<Credit>(pool), c => c.type == CreditType.HP);
            scouts[0].hit(1000);
            Run(0.2f);
            // The third kill ends the wave, and exactly one HP coin appears.
            Assert.Single(Active<Credit>(pool), c => c.type == CreditType.HP);
        }

        [Fact]
        public void AKilledEnemyCountsDropsCoinsAndGoesBackToThePoolAndCoinsPickedUpPay()
        {
            FlightScene scene = Scene(out Pool pool);
            Wave(scene, 1, BonusType.NONE);
            scene.Wake();
            Run(0.5f);
            EnemyScript scout = Active<EnemyScript>(pool).Single();
            scout.hit(1000);
            Run(0.2f);
            Assert.Equal(1, scene.cmn.enemiesKilled);
            // Inactive means the scout went back to the pool; the coins it dropped are active
            // pooled Credits.
            Assert.False(scout.gameObject.activeSelf);
            Assert.NotEmpty(Active<Credit>(pool));

            int credits = X.i.getCredits();
            Vector2 ship = scene.cam.playerPos;
            // A coin placed right on the ship is picked up within 0.1 s.
            pool.addCredit(ship, CreditType.CREDIT, Vector2.zero);
            Run(0.1f);
            Assert.Equal(credits + PlayerData.coinValue, X.i.getCredits());
            X.doubleCoins = true;
            try
            {
                pool.addCredit(ship, CreditType.CREDIT, Vector2.zero);
                Run(0.1f);
                // With doubled coins the second coin pays twice: 1 + 2 = 3 coin values above the
                // starting credits.
                Assert.Equal(credits + 3 * PlayerData.coinValue, X.i.getCredits());
            }
            finally
            {
                // The flag is static, so it is turned off even when an assert fails, which keeps
                // other tests at single pay.
                X.doubleCoins = false;
            }
            scene.ship.health = 50;
            pool.addCredit(ship, CreditType.HP, Vector2.zero);
            Run(0.1f);
            // A repair coin adds bonusHealthRegen percent of max health: with max_health 200 and a
            // regen of 10, health goes from 50 to 70.
            Assert.Equal(50 + scene.ship.max_health * PlayerData.bonusHealthRegen / 100f, scene.ship.health, 1);
            Run(0.5f);
            // Half a second later the credits label shows a bar and a space before the current
            // credit count.
            Assert.Equal("| " + X.i.getCredits(), GameObject.Find("CreditsText(Clone)").GetComponent<tk2dTextMesh>().text);
        }

        [Fact]
        public void EnemiesFireShotsMissilesAndMinesAndAHitDrainsTheShieldThenHealth()
        {
            FlightScene scene = Scene(out Pool pool);
            InventoryItem.equipToInventoryItems[X.EquipItem.Shields_Front].buyBaseLevel(false); // a front shield bought
            // The ship's collision check is of type PLAYER, unlike the POSITION type used by
            // enemies and the mine.
            Collider2D(scene.ship.gameObject, CollisionDetectionType.PLAYER);
            GameObject cannon = Gun(scene, "cannon", ShotType.ENEMY_02, new Vector3(0, 0, 3000));
            cannon.GetComponent<EnemyGun>().aimed = true;
            // The launcher's EnemyGun sits on the tube child and is given the launcher object as
            // its parent.
            GameObject launcher = Gun(scene, "launcher/tube", ShotType.ENEMY_HOMING_MISSILE, new Vector3(-1000, 0, 3000));
            launcher.GetComponent<EnemyGun>().parent = launcher.transform.parent;
            Gun(scene, "layer", ShotType.ENEMY_MINE, new Vector3(1500, 0, 3000));
            scene.Wake();
            Run(2.1f);
            // After 2.1 s exactly one mine is active in the pool.
            Assert.Single(Active<Mine>(pool));
            // Single fails unless exactly one slot in _2DEnemyShots_3_s is active.
            _2Dshot missile = pool._2DEnemyShots_3_s.Single(s => s.active);
            float x = missile._transform.position.x;
            Run(0.1f);
            Assert.True(missile._transform.position.x > x); // it turns toward the ship, right of the launcher

            Run(3); // the ship's first seconds pass unhurt; the second salvo hits
            PlayerScript ship = scene.ship;
            Assert.True(ship.max_shield > 0);
            Assert.Equal(0, ship.shield);
            // Damage past the shield comes out of health: with max_health 100 and max_shield 50,
            // 140 damage empties the shield and leaves 10.
            Assert.Equal(ship.max_health + ship.max_shield - 2 * 70, ship.health, 1); // a shot and a missile of 70
            Assert.True(scene.root.transform.Find("UI/glass/crack_0").gameObject.activeSelf);

            foreach (EnemyGun gun in scene.root.GetComponentsInChildren<EnemyGun>())
                gun.gameObject.SetActive(false);
            float health = ship.health;
            Run(3);
            // With every enemy gun off, three quiet seconds refill some shield while health stays
            // the same.
            Assert.True(ship.shield > 0);
            Assert.Equal(health, ship.health);
            ship.shield = 0;
            scene.cmn.addBonus(Vector2.zero, BonusType.BONUS_SHIELD); // a shield bonus fills the shield
            Assert.Equal(ship.max_shield, ship.shield);
        }

        [Fact]
        public void TheShipsOverlaysShowItsHitsAndAnInstantKillEndsItUnderQuickDeath()
        {
            FlightScene scene = new FlightScene();
            InventoryItem.equipToInventoryItems[X.EquipItem.Shields_Front].buyBaseLevel(false); // a front shield bought
            scene.cam.gameObject.AddComponent<GrayscaleEffect>();
            GameObject ui = UiParts.Child(scene.root, "UI");
            PlayerUIScript overlay = UiParts.Add<PlayerUIScript>(ui, "overlay");
            overlay.player = scene.player;
            overlay.player_model = scene.ship.gameObject;
            // Each overlay sprite gets a tk2dSprite, a MeshRenderer and a BoxCollider under the
            // same name.
            foreach (string sprite in new[] { "shield_sprite_front", "shield_sprite_side", "shield_sprite_top", "vignet_1", "vignet_2", "vignet_3", "vignet_4" })
            {
                UiParts.Add<tk2dSprite>(ui, sprite);
                UiParts.Add<MeshRenderer>(ui, sprite);
                UiParts.Add<BoxCollider>(ui, sprite);
            }
            ShopParts.Wire(overlay).blood_1.gameObject.AddComponent<BoxCollider>();
            GameObject blood = UiParts.Child(ui, "bloody_screen");
            BloodyScreen bloody = blood.AddComponent<BloodyScreen>();
            // Four corners numbered 1 to 4, each given a texture and handed to BloodyScreen in
            // order.
            GUITexture[] corners = Enumerable.Range(1, 4).Select(i => UiParts.Add<GUITexture>(blood, "corner_" + i)).ToArray();
            foreach (GUITexture corner in corners)
                corner.texture = new Texture2D();
            bloody.myGUITexture_1 = corners[0];
            bloody.myGUITexture_2 = corners[1];
            bloody.myGUITexture_3 = corners[2];
            bloody.myGUITexture_4 = corners[3];
            scene.Wake();
            Run(3.5f);
            // Only the front shield is bought, so after 3.5 s its sprite is drawn and the side one
            // is not.
            Assert.True(ui.transform.Find("shield_sprite_front").GetComponent<Renderer>().enabled);
            Assert.False(ui.transform.Find("shield_sprite_side").GetComponent<Renderer>().enabled);

            PlayerScript ship = scene.ship;
            // With the shield emptied, a 10-point hit shows the first blood corner within 0.04 s,
            // and a second later it is hidden again.
            ship.shield = 0;
            ship.hit(10);
            Run(0.04f);
            Assert.True(corners[0].gameObject.activeSelf);
            Run(1);
            Assert.False(corners[0].gameObject.activeSelf);
            ship.hit(10); // the next hit shows as plainly as the first
            EngineHost.Step(0.02f);
            // One 0.02 s step after the hit, all four corners have alpha 0.5.
            Assert.All(corners, corner => Assert.Equal(0.5f, corner.color.a));

            ship.quickDeath = true; // as the tutorial's boss sets it
            // A hit of -1 under quickDeath sets gameOver at once, before any further frame runs.
            ship.hit(-1);
            Assert.True(scene.cmn.gameOver);
        }

        static GameObject Gun(FlightScene scene, string path, ShotType type, Vector3 position)
        {
            GameObject go = UiParts.Child(scene.root, path);
            go.transform.position = position;
            // Each gun is turned 180 degrees about y, marked as initiator and given no cannons to
            // activate.
            go.transform.rotation = Quaternion.Euler(0, 180, 0);
            EnemyGun gun = go.AddComponent<EnemyGun>();
            gun.shotType = type;
            gun.initiator = true;
            gun.activateCannon = new GameObject[0];
            return go;
        }
    }
}
