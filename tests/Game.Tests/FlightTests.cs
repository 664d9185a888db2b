/*
 * Builds a dormant game-scene hierarchy in FlightScene, then drives it with EngineHost time steps,
 * simulated touches and printed-output capture to check how the flight behaves. The tests cover
 * steering under relative and absolute control, targets and the boss's phased deaths, enemy pace
 * and pooling, texture scrolling, the level-end result screen with saved progress, and segment
 * streaming. Each test makes its own FlightScene and adds its extra objects while root is still
 * inactive. Only then does it call Wake, so the scene's components and the test's own start
 * together. Part, Gun and Boss assemble the boss hierarchy that BossScript runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The host's part for the flight's tests: the game scene's objects and serialized fields that CommonScript,
    /// cameraScript, PlayerScript and Pool read, built dormant and woken together as loading the scene does.
    /// The camera looks straight down on the level from 8000 units up; the touch plane (layer 10) lies at y 0.
    internal class FlightScene
    {
        /// <summary>
        /// Wake activates only this object, so anything a test hangs under it before Wake stays
        /// inert until then.
        /// </summary>
        public readonly GameObject root = UiParts.Dormant("gameScene");
        /// <summary>
        /// Never activated by Wake: the prefabs the scene's fields reference stay dormant here.
        /// </summary>
        public readonly GameObject assets = UiParts.Dormant("assets");
        public readonly CommonScript cmn;
        public readonly cameraScript cam;
        public readonly PlayerScript ship;
        public readonly GameObject player;
        public readonly SegmentGenerator segments;

        public FlightScene()
        {
            // Both flags are set on X.i before any scene component exists, so the level starts as
            // an ordinary, non-tutorial run.
            X.i.tutorialMode = false;
            X.i.showStartDialog = false; // the level's start dialog has been shown
            GameObject camera = UiParts.Child(root, "camera/Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 8000, 0);
            // Pitching 90 degrees about x points the camera down the -y axis with its up along +z,
            // so screen right is world +x and screen up is world +z. The touch test relies on this
            // mapping.
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            camera.AddComponent<Camera>().fieldOfView = 63;
            camera.AddComponent<AudioSource>();
            camera.AddComponent<Blur>();
            cam = camera.AddComponent<cameraScript>();
            // Three slots, all left without clips.
            cam.playerGunSound = new AudioClip[3];

            GameObject common = UiParts.Child(root, "Common");
            for (int i = 0; i < 5; i++)
                common.AddComponent<AudioSource>();
            UiParts.Add<AudioSource>(common, "sounds/coins");
            cmn = common.AddComponent<CommonScript>();
            // The pooled credit prefab: the target test expects a "credit(Clone)" object after
            // kills, which is an instance of this dormant asset.
            common.AddComponent<Pool>().credits = new[] { Asset<Credit>("credit") };
            common.AddComponent<FormationManager>();
            common.AddComponent<LevelSetup>();
            cmn.LightColors = new[] { Color.white };
            cmn.lowQualityLight = UiParts.Add<Light>(root, "light_low_quality");
            // All five explosion fields share one dormant prefab, so whichever explosion the code
            // picks instantiates the same object.
            cmn.smallExplosion = cmn.enemyExplosion = cmn.enemyExplosion2 = cmn.enemyExplosion3 = cmn.debrisExplosion = Asset<HTExplosion>("explosion");
            cmn.fragmentExplosion = Asset<_2DExplosion>("fragments");
            UiParts.Prefab("prefabs/ui/CreditsText").AddComponent<tk2dTextMesh>().gameObject.AddComponent<CreditsText>();

            // A thin box 100000 units wide on layer 10. Under casts only against that layer, and
            // from 8000 units up with a 63-degree field of view the screen's edges fall within
            // about 5000 units of centre, well inside the plane.
            BoxCollider plane = UiParts.Add<BoxCollider>(root, "touch_plane");
            plane.size = new Vector3(100000, 1, 100000);
            plane.gameObject.layer = 10;
            UiParts.Add<Light>(root, "light_environment");
            UiParts.Child(root, "UIContainer");
            GameObject glass = UiParts.Add<Glass>(root, "UI/glass").gameObject;
            // The cracks start hidden; the losing branch of the level-end test expects every one
            // of them to be active after the ship dies.
            for (int i = 0; i < 3; i++)
                UiParts.Child(glass, "crack_" + i).SetActive(false);
            segments = UiParts.Add<SegmentGenerator>(root, "SegmentGenerator");
            // A single-level setup whose level_0 prefab is empty; the segment test replaces these
            // arrays before it wakes the scene.
            segments.levelOrder = new[] { 0 };
            segments.levelMusic = new[] { 1 };
            segments.levelEndDialog = new int[20];
            segments.prefabLevels = new[] { UiParts.Child(assets, "level_0") };

            player = UiParts.Child(root, "player");
            player.tag = "Player";
            // Starts behind the origin; the first test expects the ship at z Screen.width/5 after
            // one second of flight.
            player.transform.position = new Vector3(0, 0, -2500);
            GameObject fly = UiParts.Child(player, "_tank_Fly");
            fly.AddComponent<AudioSource>();
            fly.AddComponent<AudioSource>();
            fly.AddComponent<ParticleSystem>();
            foreach (string part in new[] { "aim", "trail", "corpse", "raketa_low/guns_laser", "raketa_low/guns_minigun", "raketa_low/guns_plasma" })
                UiParts.Child(fly, part);
            // Four parts for each of i = 1..3 makes twelve children, for example motor_1,
            // motor_1_armor, cabin_armor_1 and wings_armor_1.
            for (int i = 1; i <= 3; i++)
                foreach (string part in new[] { "motor_" + i, "motor_" + i + "_armor", "cabin_armor_" + i, "wings_armor_" + i })
                    UiParts.Child(fly, "raketa_low/" + part);
            ship = fly.AddComponent<PlayerScript>();
            ship.glassClips = new AudioClip[1];
            ship.corpse = fly.transform.Find("corpse").gameObject;
            // Hidden until death; the level-end test checks that it is active after the fatal hit.
            ship.corpse.SetActive(false);
            GameObject gun = UiParts.Child(fly, "gun");
            gun.SetActive(false);
            // Four slots, with only the fourth holding the inactive gun object.
            cam.primaryWeapons = new[] { null, null, null, gun };
            cmn.player = player;
        }

        /// A prefab the scene's fields name: an object lying dormant among the assets.
        public GameObject Asset<T>(string name) where T : Component
        {
            // Returns the GameObject rather than the component, because the scene's fields hold
            // GameObjects.
            return UiParts.Add<T>(assets, name).gameObject;
        }

        public FlightScene Wake()
        {
            root.SetActive(true);
            // Returning this lets construction and waking chain, as in new FlightScene().Wake().
            return this;
        }

        /// The point of the touch plane under a point of the screen.
        public Vector3 Under(float x, float y)
        {
            // The ray starts at the main camera and passes through the screen point.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, y, 0));
            RaycastHit hit;
            // The 20000-unit reach covers the 8000-unit drop to the plane. The mask 1 << 10 (1024)
            // limits hits to the touch plane. Raycast's result is not checked, so on a miss hit
            // keeps its default point (0, 0, 0).
            Physics.Raycast(ray, out hit, 20000, 1 << 10);
            return hit.point;
        }
    }

    public class FlightTests : TestWorld
    {
        static void Touch(float x, float y)
        {
            // Replaces the host's touches with one touch in the Moved phase. Calling SetTouches
            // with no arguments, as the menu tests do, lifts the finger.
            EngineHost.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Moved });
        }

        static void Near(float expected, float actual, float tolerance)
        {
            // The range is inclusive on both ends: expected ± tolerance.
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        [Fact]
        public void ATouchMovesTheShipTowardTheTouchedPointUnderRelativeAndAbsoluteControl()
        {
            FlightScene scene = new FlightScene().Wake();
            Transform ship = scene.player.transform;
            Run(1);
            // One second after waking with no touch, the ship settles at z = Screen.width/5,
            // whatever width the host reports.
            Near(Screen.width / 5f, ship.position.z, 1);

            // relative (the default): the finger going down leaves the ship where it is, its moves move the ship
            Touch(360, 300);
            Run(0.5f);
            Near(Screen.width / 5f, ship.position.z, 1);
            // 200 pixels to the right on screen is world +x under this camera, so within two
            // seconds the ship has moved more than 1000 units along x while z stays within 100.
            Touch(560, 300);
            Run(2);
            Assert.True(ship.position.x > 1000);
            Near(Screen.width / 5f, ship.position.z, 100);

            // absolute: the ship flies to the touched point, a little above it so that the finger does not hide it
            scene.cam.relativeControl = false;
            Touch(200, 900);
            Run(2);
            Vector3 touched = scene.Under(200, 900);
            // Worked example: for a touch at screen y 900 the expected z is touched.z + 1400 +
            // 900/1280*100, which is touched.z + 1470.3. The extra offset grows with how high on
            // screen the finger is.
            Near(touched.z + 1400 + 900 / 1280f * 100, ship.position.z, 1);
            Near(touched.x, ship.position.x, 50); // the camera still eases after the ship along x
        }

        /// A part that takes hits as the scene builds it: two materials (the boss fades the second), hit tests, lock-on.
        static DestructablePart Part(GameObject parent, string path)
        {
            GameObject go = UiParts.Child(parent, path);
            Shader diffuse = new Shader("Legacy Shaders/Diffuse");
            // Each part gets its own two material instances, so changes to one part's materials
            // leave the other parts untouched.
            go.AddComponent<Renderer>().materials = new[] { new Material(diffuse), new Material(diffuse) };
            go.AddComponent<check2Dcollision>();
            go.AddComponent<LockableTarget>();
            return go.AddComponent<DestructablePart>();
        }

        static EnemyGun Gun(GameObject parent, string path)
        {
            // The path is split at its last slash. For "cannon_tower/gun/enemy_gun", UiParts.Child
            // builds the parent chain "cannon_tower/gun", and a new "enemy_gun" object is attached
            // under it.
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            go.transform.parent = UiParts.Child(parent, path.Substring(0, path.LastIndexOf('/'))).transform;
            // A fresh GameObject is made on every call, so the same path given twice, as the
            // boss's flamethrower does, yields two separate guns.
            EnemyGun gun = go.AddComponent<EnemyGun>();
            gun.activateCannon = new GameObject[0];
            return gun;
        }

        static BossScript Boss(FlightScene scene)
        {
            GameObject boss = UiParts.Child(scene.root, "boss");
            // Sits ahead of the player, who starts at z -2500.
            boss.transform.position = new Vector3(0, 0, 3000);
            boss.AddComponent<Rigidbody>();
            UiParts.Add<Rotate>(boss, "ring");
            GameObject ringPart = UiParts.Child(boss, "ring/ring_part");
            foreach (string part in new[] { "flamethrower", "body", "cannon", "bottom_1", "bottom_2" })
                Part(ringPart, part);
            foreach (string gun in new[] { "flamethrower_gun/enemy_gun", "flamethrower_gun/enemy_gun", "cannon/enemy_gun", "bottom_1/enemy_gun", "bottom_2/enemy_gun" })
                Gun(ringPart, gun);
            for (int i = 0; i < 2; i++)
                new GameObject("flame_thrower").AddComponent<ParticleSystem>().transform.parent = ringPart.transform.Find("flamethrower_gun");
            ringPart.AddComponent<BossRingPartScript>();
            // The center is itself a hit-taking part that carries its own cannon part and gun;
            // unlike the others, its destroy flag is cleared.
            GameObject center = Part(boss, "center").gameObject;
            center.GetComponent<DestructablePart>().destroy = false;
            center.AddComponent<Rotate>();
            Part(center, "cannon");
            Gun(center, "cannon/enemy_gun");
            foreach (string part in new[] { "center_gun", "center_gun_enrage", "cannon/center_gun_enrage_2" })
                UiParts.Child(center, part);
            // Added after every child is in place; like the rest of the boss, it stays dormant
            // until the test wakes the scene.
            BossScript script = boss.AddComponent<BossScript>();
            script.boss_explosion = UiParts.Child(boss, "explosion");
            script.boss_explosion.SetActive(false);
            script.boss_energy = UiParts.Child(boss, "energy");
            return script;
        }

        static void RunUntil(System.Func<bool> done, float seconds)
        {
            // Steps in 0.02 s until done is true or the time runs out, e.g. at most 1000 steps for
            // 20 seconds. The assert then fails if the condition never came true.
            for (float t = 0; t < seconds && !done(); t += 0.02f)
                EngineHost.Step(0.02f);
            Assert.True(done());
        }

        static void Hit(Transform part)
        {
            // 100000 damage is far above the health of any part built here, so a single call is
            // meant to be lethal once the part accepts hits.
            part.GetComponent<DestructablePart>().hit(100000);
        }

        [Fact]
        public void TurretsBuildingsAndBossPartsFallToHitsAndTheBossFollowsItsPartsDeaths()
        {
            FlightScene scene = new FlightScene();
            GameObject turret = UiParts.Child(scene.root, "turret");
            turret.transform.position = new Vector3(-1000, 0, 2000);
            foreach (string part in new[] { "base", "look_direction", "explosion_position" })
                UiParts.Child(turret, part);
            Gun(turret, "cannon_tower/gun/enemy_gun");
            turret.AddComponent<Animation>().AddClip(new AnimationClip(), "cannon_1");
            turret.AddComponent<check2Dcollision>();
            CannonScript_1 cannon = turret.AddComponent<CannonScript_1>();
            cannon.corpse = UiParts.Child(turret, "corpse");
            cannon.corpse.SetActive(false);
            GameObject building = UiParts.Child(scene.root, "building");
            building.transform.position = new Vector3(1000, 0, 2000);
            building.AddComponent<check2Dcollision>();
            DestructableBuilding house = building.AddComponent<DestructableBuilding>();
            house.model = UiParts.Child(building, "model");
            house.corpse = UiParts.Child(building, "corpse");
            house.corpse.SetActive(false);
            BossScript boss = Boss(scene);
            Transform ringPart = boss.transform.Find("ring/ring_part"), center = boss.transform.Find("center");
            scene.Wake();
            Run(1);
            // Exactly two structures are counted after waking: the turret and the building, not
            // the boss's parts.
            Assert.Equal(2, scene.cmn.totalStructures);
            DestructablePart centerPart = center.GetComponent<DestructablePart>(), bottomGun = center.Find("cannon").GetComponent<DestructablePart>();
            // The center cannon's health relative to the center's must equal
            // bossCenterHP2/bossCenterHP1 to three decimal places.
            Assert.Equal((float)PlayerData.bossCenterHP2 / PlayerData.bossCenterHP1, bottomGun.health / centerPart.health, 3);

            cannon.hit(100000);
            house.hit(100000);
            Run(1);
            Assert.Equal(2, scene.cmn.structuresDestroyed);
            // Destroyed targets swap to their corpses, and the building also hides its model.
            Assert.True(cannon.corpse.activeSelf && house.corpse.activeSelf && !house.model.activeSelf);
            Assert.NotNull(GameObject.Find("credit(Clone)"));

            // the boss: its center, then its ring's flamethrowers, then phase two's cannons
            boss.StartCoroutine(boss.ActivateCenter()); // the boss's entry, as its animation starts it
            Hit(center);
            Assert.True(center.GetComponent<DestructablePart>().health > 0); // not yet open to hits
            Run(1.5f);
            Hit(center);
            DestructablePart flame = ringPart.Find("flamethrower").GetComponent<DestructablePart>();
            RunUntil(() => flame.enabled, 20);
            DestructablePart ringCannon = ringPart.Find("cannon").GetComponent<DestructablePart>();
            // Printed captures everything written while the ring falls with the game menu open, so
            // the check below can count dialog lines.
            string log = Printed(() =>
            {
                scene.cam.gameMenuOpened = true; // the game menu is open as the ring falls
                Hit(ringPart.Find("flamethrower"));
                Run(1);
                scene.cam.gameMenuOpened = false;
                RunUntil(() => ringCannon.enabled, 20);
            });
            // The log is split on newlines, and exactly one line may start with "DIALOG 2".
            Assert.Single(log.Split('\n'), line => line.StartsWith("DIALOG 2")); // one phase two, not one per frame of the menu
            // Compared with zero decimal places, so the z angle must round to 180.
            Assert.Equal(180, boss.transform.eulerAngles.z, 0);
            Assert.False(boss.boss_explosion.activeSelf);
            // With the remaining ring parts and the center's cannon destroyed, the boss explodes
            // and the player's guns are switched off.
            foreach (string part in new[] { "bottom_1", "bottom_2", "cannon" })
                Hit(ringPart.Find(part));
            Hit(center.Find("cannon"));
            Run(1);
            Assert.True(boss.boss_explosion.activeSelf);
            Assert.False(scene.cmn.playerScript.activeGuns);
        }

        [Fact]
        public void EnemiesKeepTheLevelsPaceAndPooledOnesComeBackWhole()
        {
            FlightScene scene = new FlightScene();
            // No wave speed is set on the enemy, so the check below expects it to move at the
            // level's own pace.
            Transform enemy = UiParts.Add<Enemy2Script>(scene.root, "enemy_2").transform; // no wave speed: the level's pace
            GameObject rock = UiParts.Child(scene.root, "asteroid/rock");
            GameObject asteroidObject = rock.transform.parent.gameObject;
            asteroidObject.AddComponent<MotionScript>();
            asteroidObject.transform.localScale = new Vector3(2, 2, 2);
            // Placed at x 3000 so it stays off the ship's way and is not hit during the test.
            asteroidObject.transform.position = new Vector3(3000, 0, 3000); // off the ship's way
            rock.AddComponent<Rigidbody>();
            DestructablePart stone = rock.AddComponent<DestructablePart>();
            stone.health = 100;
            rock.AddComponent<check2Dcollision>();
            rock.AddComponent<asteroid>();
            UiParts.Child(rock, "corpse");
            DestructablePart part = Part(scene.root, "pooled_part");
            part.health = 10;
            scene.Wake();
            Run(1);
            float z = enemy.position.z;
            EngineHost.Step(0.02f);
            // One 0.02 s step must move the enemy by exactly -cmn.speed along z, to within 0.01.
            Near(-scene.cmn.speed, enemy.position.z - z, 0.01f);
            scene.cmn.randomGeneratedEnemies = new[] { scene.player, enemy.gameObject };
            // With two candidates, a uniform pick would miss the last one in all 50 draws only
            // with probability 2^-50, so the check shows the final index can be chosen.
            Assert.Contains(enemy.gameObject, Enumerable.Range(0, 50).Select(i => scene.cmn.getRandomEnemy())); // the last one is picked too

            // The health is read after the scene has run, and three disable/enable cycles must
            // leave it unchanged.
            float health = stone.health;
            for (int i = 0; i < 3; i++)
            {
                asteroidObject.SetActive(false); // flown past the ship, then sent again
                asteroidObject.SetActive(true);
            }
            Assert.Equal(health, stone.health);

            // 100 damage against 10 health destroys the part; within half a second its object is
            // inactive, and once reactivated it must report itself active again.
            part.hit(100);
            Run(0.5f);
            Assert.False(part.gameObject.activeSelf);
            part.gameObject.SetActive(true);
            Assert.True(part.isActive());
        }

        [Fact]
        public void AScrollingTextureMovesAlongItsOwnAxis()
        {
            FlightScene scene = new FlightScene();
            Renderer water = UiParts.Add<Renderer>(scene.root, "water");
            water.material = new Material((Shader)null);
            TextureOffsetAnim scroll = water.gameObject.AddComponent<TextureOffsetAnim>();
            scroll.scrollSpeedX = 1;
            scroll.scrollSpeedY = 0;
            scene.Wake();
            Run(0.5f);
            // Reads the host Material's private offsets dictionary by reflection, since the offset
            // is checked under the "_MainTex" key.
            var offsets = (Dictionary<string, Vector2>)typeof(Material).GetField("offsets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(water.material);
            // A positive scrollSpeedX moves the offset negative in x, while the y speed of 0
            // leaves y at exactly 0.
            Assert.True(offsets["_MainTex"].x < 0);
            Assert.Equal(0, offsets["_MainTex"].y);
        }

        [Fact]
        public void TheDragTrialPrintsItsAltitudeAndTheTouchRay()
        {
            FlightScene scene = new FlightScene();
            // The trial object is placed at height 120, the figure the printed altitude must show.
            UiParts.Add<skuskaDragu>(scene.root, "drag_trial").transform.position = new Vector3(0, 120, 0);
            scene.Wake();
            string log = Printed(() => Run(0.1f));
            Assert.Contains("altitude 120", log);
            Assert.Contains("ray ", log);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheLevelEndsInTheResultScreenAndTheProgressIsSaved(bool won)
        {
            FlightScene scene = new FlightScene();
            UiParts.ResultScreenPrefab();
            CommonScript common = scene.Wake().cmn;
            // Runs 3.5 seconds first, so the end-of-level path starts from a level already in
            // play.
            Run(3.5f);
            common.enemiesKilled = 4;
            if (won)
            {
                common.addBonus(Vector2.zero, BonusType.WIN); // the last formation's bonus
            }
            else
            {
                // Damage equal to max_shield + max_health empties both shield and health in one
                // hit.
                common.hitPlayer(scene.ship.max_shield + scene.ship.max_health);
                Assert.Equal(0, scene.ship.shield);
                Assert.True(common.gameOver && scene.ship.corpse.activeSelf);
                // Skip(1) drops the glass's own transform, which GetComponentsInChildren lists
                // first, so only the crack children are checked. The true argument includes the
                // inactive ones.
                Assert.All(common.glass.GetComponentsInChildren<Transform>(true).Skip(1), crack => Assert.True(crack.gameObject.activeSelf));
            }
            Run(6);
            var screen = GameObject.Find("ResultScreen(Clone)").GetComponent<ResultScreen>();
            Assert.Equal(won ? "Success" : "Failed", screen.levelResultTxt.text);
            Assert.Equal(4, PlayerPrefs.GetInt("totalKills"));
            // A win leaves Level at 1 and failCount at 0; a loss leaves Level at 0 and failCount
            // at 1. In both cases totalKills stores the 4 kills.
            Assert.Equal(won ? 1 : 0, PlayerPrefs.GetInt("Level"));
            Assert.Equal(won ? 0 : 1, PlayerPrefs.GetInt("failCount"));
        }

        [Fact]
        public void TheLevelsSegmentsAreLaidAheadInTurnAndGoOnceTheShipHasPassedThem()
        {
            // Set before the scene is built; with Level 3 the generator is expected to use
            // prefabLevels entry 1.
            X.i.Level = 3;
            FlightScene scene = new FlightScene();
            GameObject level = UiParts.Child(scene.assets, "level_1");
            for (int i = 0; i < 4; i++)
                UiParts.Child(level, "segment_" + i);
            scene.segments.levelOrder = new[] { 0, 1 };
            scene.segments.levelMusic = new[] { 1, 2 };
            // Keeps the empty level_0 as entry 0 and adds the four-segment level as entry 1.
            scene.segments.prefabLevels = new[] { scene.segments.prefabLevels[0], level };
            scene.Wake();
            Run(0.1f);
            Assert.Equal(1, scene.segments.prefabLevel);
            // The first three segments are laid 10000 apart, at z 0, 10000 and 20000, and the
            // fourth is not yet placed.
            Assert.Equal(new[] { 0f, 10000, 20000 }, Enumerable.Range(0, 3).Select(i => GameObject.Find("segment_" + i + "(Clone)").transform.position.z));
            Assert.Null(GameObject.Find("segment_3(Clone)"));

            // After 25 seconds the first segment has been removed, and the fourth has been laid
            // and has moved back below z 30000.
            Run(25);
            Assert.Null(GameObject.Find("segment_0(Clone)"));
            Assert.True(GameObject.Find("segment_3(Clone)").transform.position.z < 30000);
        }
    }
}
