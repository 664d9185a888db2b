/*
 * Builds by hand the prefabs and scene objects that the menus, result screen, dialogs, settings
 * and loading screen look up, and checks how each behaves when woken and tapped. UiParts.Child is
 * the base of all the helpers: it walks a slash path and makes each missing object, so a second
 * call on the same path returns the same object and later helpers can add to it. Prefab registers
 * an object under its resource path in EngineHost.prefabs, and Dormant makes a scene object that
 * only wakes on SetActive(true), so fields are wired before scripts start. Tests move time forward
 * only through EngineHost.Step and Run, and tap through HostClick or Press.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests
{
    /// The host's part for the windows' and menus' tests: the few objects a prefab or a scene holds.
    internal static class UiParts
    {
        /// The object at path under root; objects along the path are made as needed.
        public static GameObject Child(GameObject root, string path)
        {
            // Each segment is looked up among the current object's direct children, so a path like
            // a/b/c is found or built one level at a time. A missing level is made and parented to
            // the level above it.
            Transform t = root.transform;
            foreach (string name in path.Split('/'))
            {
                Transform next = t.Find(name);
                if (next == null)
                {
                    next = new GameObject(name).transform;
                    next.parent = t;
                }
                t = next;
            }
            return t.gameObject;
        }

        public static T Add<T>(GameObject root, string path) where T : Component
        {
            GameObject go = Child(root, path);
            // An existing component of type T is reused rather than a second one added, so
            // Add<BoxCollider> on the same path twice gives one collider.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// A prefab Resources.Load gives for path: an object lying dormant on an inactive shelf, as an asset does.
        public static GameObject Prefab(string path)
        {
            // The shelf is inactive, so the prefab is active itself but not awake in the
            // hierarchy, and its scripts do not run until an instance of it is made.
            var shelf = new GameObject("assets");
            shelf.SetActive(false);
            // The prefab is named after the path's last segment, so prefabs/ui/TextWindow gives
            // TextWindow and its instances appear as TextWindow(Clone).
            var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            prefab.transform.parent = shelf.transform;
            EngineHost.prefabs[path] = prefab;
            return prefab;
        }

        /// A scene object built inactive; SetActive(true) wakes it as loading the scene would.
        public static GameObject Dormant(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        public static tk2dUIItem Button(GameObject root, string path, GameObject target, string message)
        {
            // Gives a 100 by 40 collider, a Text mesh under ButtonGraphic, and a tk2dUIItem that
            // sends message to target on click. The dialog's back and close buttons pass an empty
            // message.
            Add<BoxCollider>(root, path).size = new Vector3(100, 40, 1);
            Add<tk2dTextMesh>(root, path + "/ButtonGraphic/Text");
            var item = Add<tk2dUIItem>(root, path);
            item.sendMessageTarget = target;
            item.SendMessageOnClickMethodName = message;
            return item;
        }

        public static tk2dSpriteCollectionData Sprites(params string[] names)
        {
            var data = new GameObject("sprites").AddComponent<tk2dSpriteCollectionData>();
            // Each named sprite gets 80 by 80 bounds centred on the origin, so a sprite can be
            // picked from the collection by name.
            data.spriteDefinitions = names.Select(n => new tk2dSpriteDefinition { name = n, bounds = new Bounds(Vector3.zero, new Vector3(80, 80, 0)) }).ToArray();
            return data;
        }

        public static tk2dSlicedSprite Sliced(GameObject root, string path)
        {
            var sprite = Add<tk2dSlicedSprite>(root, path);
            sprite.Collection = Sprites("frame");
            sprite.dimensions = new Vector2(200, 100);
            sprite.borderTop = sprite.borderBottom = sprite.borderLeft = sprite.borderRight = 0.25f;
            return sprite;
        }

        /// The scrollable window prefab TextWindow and ListWindow share.
        public static GameObject Window<T>(string path) where T : Component
        {
            // Both windows share this layout. The back button sends closeWindow to the scroll
            // area, and the area holds Content with its text, the masks, the background and the
            // script T, on the area rather than the root.
            GameObject root = Prefab(path);
            root.AddComponent<BoxCollider>();
            GameObject area = Child(root, "ScrollableArea_Vertical");
            Button(root, "btn_back", area, "closeWindow");
            area.AddComponent<BoxCollider>().size = new Vector3(500, 500, 1);
            area.AddComponent<tk2dUIScrollableArea>().contentContainer = Child(area, "Content");
            Add<tk2dTextMesh>(area, "Content/text");
            Child(area, "Masks/TopMask");
            Child(area, "Masks/BottomMask");
            Sliced(area, "Background");
            area.AddComponent<T>();
            return root;
        }

        public static void ListWindowPrefabs()
        {
            // The ListWindow sits on ScrollableArea_Vertical because Window places T there. Its
            // hex sprites, the text prefab and the DrawableSprite prefab are added for the list's
            // entries.
            var list = Window<ListWindow>("prefabs/ui/ListWindow").transform.Find("ScrollableArea_Vertical").GetComponent<ListWindow>();
            list.hex_up = Add<tk2dClippedSprite>(list.gameObject, "hex_up");
            list.hex_bottom = Add<tk2dClippedSprite>(list.gameObject, "hex_bottom");
            Prefab("prefabs/ui/text").AddComponent<tk2dTextMesh>();
            Prefab("prefabs/ui/DrawableSprite").AddComponent<tk2dSlicedSprite>();
        }

        public static ResultScreen ResultScreenPrefab()
        {
            GameObject root = Prefab("prefabs/ui/ResultScreen");
            root.AddComponent<AudioSource>();
            root.AddComponent<AudioSource>();
            var screen = root.AddComponent<ResultScreen>();
            screen.resultScreenCam = Add<tk2dCamera>(root, "cam");
            // The four stat rows are assigned and gathered in one array, so each gets the same
            // five children: value, label, icon, coinDoublerImg and bg.
            GameObject[] rows = { screen.creditsCollected = Child(root, "credits"), screen.creditsCollectedHighlighted = Child(root, "credits_2"),
                screen.enemiestKilled = Child(root, "enemies"), screen.structuresDestroyed = Child(root, "structures") };
            foreach (GameObject row in rows)
            {
                Add<tk2dTextMesh>(row, "value");
                Add<tk2dTextMesh>(row, "label");
                Add<tk2dSprite>(row, "icon");
                Add<tk2dSprite>(row, "coinDoublerImg");
                Add<tk2dSlicedSprite>(row, "bg");
            }
            screen.levelResultTxt = Add<tk2dTextMesh>(root, "result");
            screen.levelNumber = Add<tk2dTextMesh>(root, "level");
            screen.rewardText = Add<tk2dTextMesh>(root, "reward");
            screen.badgeWinGO = Child(root, "badge_win");
            screen.badgeFailGO = Child(root, "badge_fail");
            foreach (string part in new[] { "badge_win/graphics", "badge_win/graphics_overlay", "badge_win/shadow", "badge_fail/graphics", "badge_fail/shadow" })
                Add<tk2dSlicedSprite>(root, part);
            // Each button sends its click, by method name, to the root, where ResultScreen sits.
            screen.btn_continue = Button(root, "btn_continue", root, "continueClicked").gameObject;
            screen.btn_retry = Button(root, "btn_retry", root, "retryClicked").gameObject;
            screen.btn_menu = Button(root, "btn_menu", root, "menuClicked").gameObject;
            screen.btn_video = Button(root, "btn_video", root, "videoClicked").gameObject;
            screen.btn_video_decor = Child(root, "video_decor");
            screen.force_video_bg = Add<tk2dSprite>(root, "force_video_bg");
            screen.smoke = Add<ParticleSystem>(root, "smoke");
            screen.smoke_ring = Add<ParticleSystem>(root, "smoke_ring");
            screen.light_rays = Child(root, "light_rays");
            // Both lists start empty rather than null.
            screen.buttonsSprited = new List<tk2dSlicedSprite>();
            screen.buttonsTexts = new List<tk2dTextMesh>();
            return screen;
        }

        public static void DialogPrefabs()
        {
            // The modal background has a sprite and a button on the same child. It is the only
            // dialog button that routes a message, modalClicked, which the story test taps to move
            // on.
            GameObject root = Prefab("prefabs/ui/DialogManager");
            root.AddComponent<BoxCollider>();
            var manager = root.AddComponent<DialogManager>();
            GameObject area = Child(root, "ScrollableArea_Vertical");
            manager.scrollContent = Child(area, "Content");
            area.AddComponent<tk2dUIScrollableArea>().contentContainer = manager.scrollContent;
            Child(area, "Masks/TopMask");
            Child(area, "Masks/BottomMask");
            Sliced(area, "Background");
            Button(root, "btn_back", root, "");
            manager.closeButton = Button(root, "btn_close", root, "").gameObject;
            manager.backgroundSprite = Add<tk2dSprite>(root, "modal");
            Button(root, "modal", root, "modalClicked");

            // The DialogItem prefab has left and right animators, and content holding the face,
            // text and name. The face collection offers Character_1 to Character_4.
            root = Prefab("prefabs/ui/DialogItem");
            var item = root.AddComponent<DialogItem>();
            item.fromLeftAnimation = Add<Animator>(root, "from_left");
            item.fromRightAnimation = Add<Animator>(root, "from_right");
            item.content = Child(root, "content");
            item.face = Child(item.content, "face");
            item.faceImg = Add<tk2dSprite>(item.face, "img");
            item.faceImg.Collection = Sprites("Character_1", "Character_2", "Character_3", "Character_4");
            Add<BoxCollider>(item.face, "img").size = new Vector3(80, 80, 1);
            item.text = Add<tk2dTextMesh>(item.content, "text");
            item.textBg = Sliced(item.content, "text_bg");
            item.continueText = Add<tk2dTextMesh>(item.content, "continue");
            item.nameBg = Sliced(item.content, "name_bg");
            item.name = Add<tk2dTextMesh>(item.content, "name_bg/name");
        }

        public static Settings SettingsPrefab()
        {
            GameObject root = Prefab("prefabs/ui/Settings_window");
            var settings = root.AddComponent<Settings>();
            // Toggle puts a tk2dUIItem and a toggle button on one child and sends the given method
            // name to the root when it is toggled.
            tk2dUIToggleButton Toggle(string name, string message)
            {
                Add<tk2dUIItem>(root, name);
                var toggle = Add<tk2dUIToggleButton>(root, name);
                toggle.sendMessageTarget = root;
                toggle.SendMessageOnToggleMethodName = message;
                return toggle;
            }
            settings.sounds = Toggle("sounds", "toggleSounds");
            settings.music = Toggle("music", "toggleMusic");
            settings.control = Toggle("control", "toggleControl");
            settings.backButton = Button(root, "btn_back", root, "closeWindow").gameObject;
            settings.retryButton = Button(root, "btn_retry", root, "retryButtonClicked").gameObject;
            settings.menuButton = Button(root, "btn_menu", root, "menuButtonClicked").gameObject;
            settings.restorePurchasesButton = Button(root, "btn_restore", root, "restorePurchasesClicked").gameObject;
            settings.settingsTxt = Add<tk2dTextMesh>(root, "title");
            settings.restoreButtonTxt = Add<tk2dTextMesh>(root, "btn_restore/label");
            return settings;
        }

        public static void Press(GameObject button)
        {
            // One frame runs after the tap so the game can act on it before the test checks.
            button.GetComponent<tk2dUIItem>().HostClick();
            EngineHost.Step(0.02f);
        }

        public static string TextOf(string path)
        {
            GameObject go = GameObject.Find(path);
            return go == null ? null : go.GetComponent<tk2dTextMesh>().text;
        }

        /// The loading screen: the script and the children its public fields name.
        public static loading_ixnerix Loading(GameObject root)
        {
            var loading = root.AddComponent<loading_ixnerix>();
            loading.txt_loading = Add<tk2dTextMesh>(root, "txt_loading").gameObject;
            loading.rotating_circle = Child(root, "circle");
            // Makes three tips, all inactive, so the loading test can check that exactly one gets
            // turned on.
            loading.objTip = new[] { Child(root, "tip_1"), Child(root, "tip_2"), Child(root, "tip_3") };
            foreach (GameObject tip in loading.objTip)
                tip.SetActive(false);
            return loading;
        }

        /// The main menu's hangar (whose sounds the windows' buttons play) with its ship's parts and its camera;
        /// camera adds what the scene holds on the camera before the scene wakes.
        public static hangarScript Hangar(System.Action<GameObject> camera = null)
        {
            GameObject go = Dormant("hangar");
            // Two audio sources; the settings test checks that the first is muted by the sound
            // toggle.
            go.AddComponent<AudioSource>();
            go.AddComponent<AudioSource>();
            var hangar = go.AddComponent<hangarScript>();
            hangar.doorParticles = Child(go, "door_particles");
            hangar.cam_obj = Child(go, "cam_obj");
            MeshRenderer Part(string name)
            {
                var part = Add<MeshRenderer>(go, "ship/" + name);
                // Each part gets a single material, so materials[0] exists; the skin test reads
                // the cabin's colour from it.
                part.materials = new[] { new Material((Shader)null) };
                return part;
            }
            hangar.uvCabin2MeshRend = Part("cabin");
            hangar.uvMotorIMeshRend = Part("motor_1");
            hangar.uvMotorIIMeshRend = Part("motor_2");
            hangar.uvMotorIIIMeshRend = Part("motor_3");
            hangar.wing2MeshRend = Part("wing_2");
            // These lists start empty rather than null.
            hangar.armorMeshRends = new List<MeshRenderer>();
            hangar.motorArmorMeshRends = new List<MeshRenderer>();
            hangar.uvSmallWing2MeshRends = new List<MeshRenderer>();
            if (camera != null)
                camera(hangar.cam_obj);
            go.SetActive(true);
            return hangar;
        }
    }

    public class WindowsTests : TestWorld
    {
        /// A level in flight, with the prefabs the end of a level shows: the result screen and the loading screen.
        static CommonScript ResultScene()
        {
            // The result screen and loading prefabs are registered before Wake, and the
            // CommonScript comes from the woken scene.
            var scene = new FlightScene();
            UiParts.ResultScreenPrefab();
            UiParts.Loading(UiParts.Prefab("prefabs/loading"));
            return scene.Wake().cmn;
        }

        [Theory]
        [InlineData(true, "btn_continue", "first_scene")]
        [InlineData(false, "btn_retry", "gameScene")]
        [InlineData(false, "btn_menu", "first_scene")]
        public void TheResultScreenCountsUpAndItsButtonsReachTheGame(bool won, string button, string scene)
        {
            // A stored level of 4 is expected to show as Level 5.
            X.i.Level = 4;
            CommonScript common = ResultScene();

            // Of the numbers given, 120, 7 and 3 are expected as the credits, enemies and
            // structures values. Six seconds of frames let the count-up finish.
            X.createNormeraResultWindow(common, won, 120, 500, 7, 30, 3);
            Run(6f);
            var screen = GameObject.Find("ResultScreen(Clone)").GetComponent<ResultScreen>();
            Assert.Equal("Level 5", screen.levelNumber.text);
            Assert.Equal(won ? "Success" : "Failed", screen.levelResultTxt.text);
            Assert.Equal(won, screen.badgeWinGO.activeSelf);
            Assert.Equal(new[] { "120", "7", "3" }, new[] { "credits", "enemies", "structures" }.Select(row => UiParts.TextOf("ResultScreen(Clone)/" + row + "/value")));
            Assert.Equal(won, screen.btn_continue.activeSelf);
            // A win shows only continue, and a loss shows retry and menu. The video button stays
            // hidden here, where time and coinsCollected keep their defaults.
            Assert.Equal(!won, screen.btn_retry.activeSelf && screen.btn_menu.activeSelf);
            Assert.False(screen.btn_video.activeSelf);

            // Continue and menu lead to first_scene and retry to gameScene, and only the menu
            // button sets enterShopAtStart.
            UiParts.Press(screen.transform.Find(button).gameObject);
            Assert.Equal(scene, Application.loadedLevelName);
            Assert.Equal(button == "btn_menu", X.i.enterShopAtStart);
        }

        [Fact]
        public void TheGameOverAndLoadingScreensFillALandscapeScreenWithTheButtonsBelowTheTitle()
        {
            // At 1280 by 720, each background's world scale times its sprite scale must equal the
            // screen size in pixels.
            EngineHost.screenWidth = 1280;
            EngineHost.screenHeight = 720;
            var scene = new FlightScene();
            GameObject over = UiParts.Child(scene.root, "game_over");
            foreach (string part in new[] { "continue", "mainMenu", "game_over_txt" })
                UiParts.Child(over, part);
            UiParts.Add<tk2dSprite>(over, "bg");
            over.AddComponent<AudioSource>();
            over.AddComponent<gameOver>();
            GameObject load = UiParts.Child(scene.root, "loading_screen");
            UiParts.Add<tk2dTextMesh>(load, "loading_txt");
            UiParts.Add<tk2dSprite>(load, "bg");
            load.AddComponent<loading>();
            scene.Wake();
            foreach (GameObject screen in new[] { over, load })
            {
                Transform bg = screen.transform.Find("bg");
                Assert.Equal(new Vector2(Screen.width, Screen.height), (Vector2)Vector3.Scale(bg.lossyScale, bg.GetComponent<tk2dSprite>().scale));
            }
            float title = over.transform.Find("game_over_txt").position.y;
            float resume = over.transform.Find("continue").position.y, menu = over.transform.Find("mainMenu").position.y;
            // Buttons must sit below the title and the title below the top of the screen, with
            // menu under continue and continue under game_over_txt.
            Assert.True(menu < resume && resume < title && title < Screen.height);
        }

        [Theory]
        [InlineData(ShowResult.Finished, 50, 200)]
        [InlineData(ShowResult.Finished, 300, 300)]
        [InlineData(ShowResult.Skipped, 50, 0)]
        public void TheRewardedVideoPaysOnlyWhenWatched(ShowResult shown, int coins, int reward)
        {
            // The 1000 credits are saved first, so the reward must reach both the value in memory
            // and PlayerPrefs.
            CommonScript common = ResultScene();
            X.i.credits = 1000;
            X.saveData();
            common.time = 30;
            common.coinsCollected = coins;
            // From the inline data, 50 coins pay 200 and 300 coins pay 300, so the reward is not a
            // fixed multiple of the coins, and a skipped video pays 0.
            X.createNormeraResultWindow(common, true, coins, coins, 5, 5, 1);
            Run(6f);
            var screen = GameObject.Find("ResultScreen(Clone)").GetComponent<ResultScreen>();
            Assert.True(screen.btn_video.activeSelf);

            // hostShowResult is static, so finally resets it; otherwise a failing press would
            // leave Skipped for later tests.
            Advertisement.hostShowResult = shown;
            try
            {
                UiParts.Press(screen.btn_video);
            }
            finally
            {
                Advertisement.hostShowResult = ShowResult.Finished;
            }
            Run(5f);
            Assert.Equal(1000 + reward, X.i.credits);
            Assert.Equal(1000 + reward, PlayerPrefs.GetInt("credits"));
            // After a paid video the button is hidden, and after a skip it stays.
            Assert.Equal(reward == 0, screen.btn_video.activeSelf);
        }

        [Fact]
        public void TheStoryIsShownOneTapAtATimeWhileTheGameWaits()
        {
            var scene = new FlightScene();
            UiParts.DialogPrefabs();
            // showStartDialog is set before Wake so the level opens with the story.
            X.i.showStartDialog = true;
            CommonScript common = scene.Wake().cmn;
            Run(1f);
            Assert.True(common.dialog);
            // While the dialog is open, the game's time scale is 0.
            Assert.Equal(0f, common.gameTimeScale);
            DialogItem[] items = common.GetComponentsInChildren<DialogItem>();
            // The three lines arrive as three DialogItems with their speakers and faces, and only
            // the first has entered, from the left.
            Assert.Equal(new[] { "Story 1, line 1", "Story 1, line 2", "Story 1, line 3" }, items.Select(item => item.text.text));
            Assert.Equal(new[] { "General", "Pilot", "Midboss" }, items.Select(item => item.name.text));
            Assert.Equal(new[] { "Character_2", "Character_1", "Character_3" }, items.Select(item => item.faceImg.CurrentSprite.name));
            Assert.True(items[0].fromLeftAnimation.gameObject.activeSelf);
            Assert.False(items[1].fromLeftAnimation.gameObject.activeSelf || items[2].fromRightAnimation.gameObject.activeSelf);

            GameObject modal = GameObject.Find("DialogManager(Clone)/modal");
            // Each modal tap brings in the next line: the second from the left, then the third
            // from the right with its face mirrored by an x scale of -1.
            UiParts.Press(modal);
            Assert.True(items[1].fromLeftAnimation.gameObject.activeSelf);
            UiParts.Press(modal);
            Assert.True(items[2].fromRightAnimation.gameObject.activeSelf);
            Assert.Equal(-1f, items[2].face.transform.localScale.x);
            Assert.True(common.dialog);

            // The third tap closes the dialog. After 0.2 s the manager is gone and the time scale
            // is back to 1.
            UiParts.Press(modal);
            Run(0.2f);
            Assert.Null(GameObject.Find("DialogManager(Clone)"));
            Assert.False(common.dialog);
            Assert.False(X.i.activeDialog);
            Assert.Equal(1f, common.gameTimeScale);
        }

        [Fact]
        public void SettingsAreSavedAndReachTheHangarAndRestoreReportsBack()
        {
            // Runs as an iPhone with a network connection, where the restore button is expected to
            // show.
            EngineHost.platform = RuntimePlatform.IPhonePlayer;
            EngineHost.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            hangarScript hangar = UiParts.Hangar();
            UiParts.SettingsPrefab();
            UiParts.Window<TextWindow>("prefabs/ui/TextWindow");
            EngineHost.Step(0.02f);

            Settings settings = Settings.createWindow(hangar.gameObject);
            settings.showMenuButtons();
            EngineHost.Step(0.02f);
            Assert.Equal("Settings", settings.settingsTxt.text);
            Assert.True(settings.restorePurchasesButton.activeSelf);
            // The control style is read before toggling, because it is expected to be saved as 1
            // minus the old value, so 0 becomes 1.
            X.ControlStyle control = X.i.controlStyleSetting;
            UiParts.Press(settings.sounds.gameObject);
            UiParts.Press(settings.music.gameObject);
            UiParts.Press(settings.control.gameObject);
            Assert.True(hangar.GetComponents<AudioSource>()[0].mute);
            Assert.NotEqual(control, X.i.controlStyleSetting);

            UiParts.Press(settings.restorePurchasesButton);
            Run(0.5f);
            Assert.Equal("Purchases restored", UiParts.TextOf("TextWindow(Clone)/ScrollableArea_Vertical/Content/text"));

            UiParts.Press(settings.backButton);
            // Unity's overloaded == reports a destroyed object as null, so this checks that back
            // destroyed the window.
            Assert.True(settings == null);
            // Sounds and music, each pressed once, are both saved as 0.
            Assert.Equal(new[] { 0, 0, 1 - (int)control }, new[] { "sounds", "music", "controlStyle" }.Select(key => PlayerPrefs.GetInt(key)));
        }

        [Theory]
        [InlineData(1, "first_scene")]
        [InlineData(0, "gameScene")] // the tutorial
        public void TheLoadingScreenShowsItsTextAndATipThenGoesOn(int tutorialLevel, string nextScene)
        {
            PlayerPrefs.SetInt("tutorialLevel", tutorialLevel);
            // loading_scene is made current before the loading object wakes in it.
            Application.LoadLevelAsync("loading_scene");
            EngineHost.Step(0.02f);
            GameObject root = UiParts.Dormant("loading");
            loading_ixnerix loading = UiParts.Loading(root);
            root.SetActive(true);

            Run(0.5f);
            Assert.Equal("Loading", loading.txt_loading.GetComponent<tk2dTextMesh>().text);
            Assert.Single(loading.objTip, tip => tip.activeSelf);
            loading.doAnim();
            loading.doAnim();
            // After the two calls, the circle stands at 2 degrees about z, checked to 3 decimals,
            // while the scene has not yet changed.
            Assert.Equal(2f, loading.rotating_circle.transform.localEulerAngles.z, 3);
            Assert.Equal("loading_scene", Application.loadedLevelName);

            // After 0.6 s more, 1.1 s in all, the screen has moved on: tutorialLevel 0 leads to
            // gameScene and 1 to first_scene, and the loading object is destroyed.
            Run(0.6f);
            Assert.Equal(nextScene, Application.loadedLevelName);
            Assert.True(loading == null);
        }

        [Fact]
        public void TextAndListWindowsShowTheirTextsAndClose()
        {
            UiParts.Hangar();
            UiParts.Window<TextWindow>("prefabs/ui/TextWindow");
            UiParts.ListWindowPrefabs();
            EngineHost.Step(0.02f);

            // The window is made with a null parent. Its back button, routed to closeWindow, is
            // expected to destroy it within one frame and clear isVisible.
            menuMainScript.createTextWindow(null, Vector3.zero, new Vector2(400, 300), "Some words", "Back");
            var text = GameObject.Find("TextWindow(Clone)/ScrollableArea_Vertical").GetComponent<TextWindow>();
            Assert.Equal("Some words", text.transform.Find("Content/text").GetComponent<tk2dTextMesh>().text);
            Assert.True(TextWindow.isVisible);
            text.transform.parent.Find("btn_back").GetComponent<tk2dUIItem>().HostClick();
            EngineHost.Step(0.02f);
            Assert.True(text == null);
            Assert.False(TextWindow.isVisible);

            var items = new List<ListDrawable> { new ListDrawableText("First"), new ListDrawableText("Second") };
            menuMainScript.createListWindow(null, Vector3.zero, new Vector2(400, 300), items, "Back");
            var list = GameObject.Find("ListWindow(Clone)/ScrollableArea_Vertical").GetComponent<ListWindow>();
            // Empty text meshes are filtered out, leaving the two entries' texts in order.
            Assert.Equal(new[] { "First", "Second" }, list.GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text).Where(t => t != "").ToArray());
            Assert.Equal("Back", UiParts.TextOf("ListWindow(Clone)/btn_back/ButtonGraphic/Text"));
            // Escape is held for two frames, after which the list window must be gone.
            EngineHost.SetKey(KeyCode.Escape, true);
            EngineHost.Step(0.02f);
            EngineHost.Step(0.02f);
            Assert.True(list == null);
            Assert.False(ListWindow.isVisible);
        }
    }
}
