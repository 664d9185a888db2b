/*
 * Builds the main menu's objects around menuMainScript and presses its buttons to walk through the
 * congratulation pages, the paid ad, the instructions, the settings and the start of the game. A
 * second test reuses FlightScene to check pausing when the finger lifts and the in-game settings
 * opened by Escape. Both tests check the results through object names, the text meshes and
 * PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : TestWorld
    {
        /// <summary>
        /// The text object inside a TextWindow clone, which TextOf reads for the page being shown.
        /// </summary>
        const string WindowText = "TextWindow(Clone)/ScrollableArea_Vertical/Content/text";

        /// first_scene's objects the main menu reads: its UI, the hangar and the camera with menuMainScript.
        static menuMainScript MainMenu()
        {
            // Prefabs the menu instantiates by path: shop, credits text, loading screen, text
            // window, list windows and settings.
            UiParts.Prefab("prefabs/shop/UI_Shop");
            UiParts.Prefab("prefabs/ui/CreditsText").AddComponent<tk2dTextMesh>();
            UiParts.Loading(UiParts.Prefab("prefabs/loading"));
            UiParts.Window<TextWindow>("prefabs/ui/TextWindow");
            UiParts.ListWindowPrefabs();
            UiParts.SettingsPrefab();
            var ui = new GameObject("UI_MainMenu");
            UiParts.Add<tk2dSlicedSprite>(ui, "credits/ButtonGraphic");
            menuMainScript menu = null;
            // Hangar passes its camera to this callback; the menu script and every field it reads
            // are set up on that camera's hangar.
            UiParts.Hangar(cam =>
            {
                GameObject hangar = cam.transform.parent.gameObject;
                menu = cam.AddComponent<menuMainScript>();
                var doors = UiParts.Add<Animation>(hangar, "hangar_model");
                // Clip lengths of 2 and 1 seconds for the hangar animation and the doors.
                doors.AddClip(new AnimationClip { length = 2 }, "hangar_animation");
                doors.AddClip(new AnimationClip { length = 1 }, "hangar_door");
                menu.hangar = doors.gameObject;
                menu.boxesToHide = UiParts.Child(hangar, "boxes");
                menu.boxesToHideCollider = UiParts.Add<BoxCollider>(hangar, "boxes_area");
                menu.environmentCamera = UiParts.Add<Camera>(hangar, "environment_camera");
                menu.playerCamera = UiParts.Add<Camera>(hangar, "player_camera");
                menu.targetLookAt = UiParts.Child(hangar, "look_at").transform;
                menu.targetLookAt.position = new Vector3(0, 0, 10);
                menu.tutorialSpritesData = UiParts.Sprites("tutorial_ovladanie", "tutorial_lodky", "tutorial_kojunky", "tutorial_zbrane", "tutorial_health");
                // Each button is wired to a method name on the camera that holds menuMainScript.
                menu.showAddBtn = UiParts.Button(ui, "btn_ad", cam, "ShowInterstitialAdd").gameObject;
                menu.playButtonTxt = UiParts.Button(ui, "btn_play", cam, "startGameScene").GetComponentInChildren<tk2dTextMesh>();
                menu.shopButtonTxt = UiParts.Button(ui, "btn_shop", cam, "toggleHangarShop").GetComponentInChildren<tk2dTextMesh>();
                UiParts.Button(ui, "btn_settings", cam, "showSettings");
                UiParts.Button(ui, "btn_instructions", cam, "showInstructions");
            });
            return menu;
        }

        [Fact]
        public void TheMainMenuCongratulatesOpensItsWindowsPaysTheAdAndPlays()
        {
            // The tutorialLevel pref, Level 20 and addShown false set up the congratulation pages
            // and the ad button that follow.
            PlayerPrefs.SetInt("tutorialLevel", 1);
            X.i.Level = 20;
            X.i.credits = 500;
            X.addShown = false;
            menuMainScript menu = MainMenu();
            Run(0.1f);
            Assert.Equal("Play", menu.playButtonTxt.text);
            Assert.Equal("Congratulations, part 1", UiParts.TextOf(WindowText));
            // Each back press turns to the next page; after the second page, the window closes.
            UiParts.Press(GameObject.Find("TextWindow(Clone)/btn_back"));
            Assert.Equal("Congratulations, part 2", UiParts.TextOf(WindowText));
            UiParts.Press(GameObject.Find("TextWindow(Clone)/btn_back"));
            Assert.Null(GameObject.Find("TextWindow(Clone)"));

            Assert.True(menu.showAddBtn.activeSelf);
            UiParts.Press(menu.showAddBtn);
            // Watching the ad adds 100 credits, taking the 500 to 600 in PlayerPrefs, and the ad
            // button then hides.
            Assert.Equal(600, PlayerPrefs.GetInt("credits"));
            Assert.False(menu.showAddBtn.activeSelf);

            UiParts.Press(GameObject.Find("UI_MainMenu/btn_instructions"));
            Assert.Contains("Instructions, part 1", GameObject.Find("ListWindow(Clone)").GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text));
            UiParts.Press(GameObject.Find("ListWindow(Clone)/btn_back"));
            Assert.Null(GameObject.Find("ListWindow(Clone)"));

            UiParts.Press(GameObject.Find("UI_MainMenu/btn_settings"));
            var settings = GameObject.Find("Settings_window(Clone)").GetComponent<Settings>();
            // Opened from the main menu, the settings window shows back and hides retry, the
            // opposite of the in-game case below.
            Assert.True(settings.backButton.activeSelf && !settings.retryButton.activeSelf);
            UiParts.Press(settings.backButton);
            Assert.Null(GameObject.Find("Settings_window(Clone)"));

            GameObject.Find("UI_MainMenu/btn_play").GetComponent<tk2dUIItem>().HostClick();
            // Pressing play shows the loading text and loads gameScene.
            Assert.Equal("Loading", UiParts.TextOf("loading(Clone)/txt_loading"));
            Assert.Equal("gameScene", Application.loadedLevelName);
        }

        [Fact]
        public void LiftingTheFingerPausesAndEscapeOpensTheGameSettings()
        {
            var scene = new FlightScene();
            UiParts.Prefab("prefabs/GameMenu").AddComponent<GameMenu>();
            UiParts.SettingsPrefab();
            scene.Wake();
            CommonScript common = scene.cmn;
            cameraScript camera = scene.cam;
            // Runs 1.5 seconds so the level is in play before the finger goes down.
            Run(1.5f);

            var finger = new Touch { position = new Vector2(360, 400), phase = TouchPhase.Moved };
            EngineHost.SetTouches(finger);
            Run(0.1f);
            // Lifting the finger pauses the game and opens the game menu; touching again resumes
            // it and removes the menu.
            EngineHost.SetTouches();
            Run(0.1f);
            Assert.True(common.paused);
            Assert.True(camera.gameMenu != null);
            EngineHost.SetTouches(finger);
            Run(0.1f);
            Assert.False(common.paused);
            Assert.True(camera.gameMenu == null);

            // Escape is held for 0.1 seconds, then released along with the finger.
            EngineHost.SetKey(KeyCode.Escape, true);
            Run(0.1f);
            EngineHost.SetKey(KeyCode.Escape, false);
            EngineHost.SetTouches();
            var settings = GameObject.Find("Settings_window(Clone)").GetComponent<Settings>();
            // In-game, the settings window shows retry instead of back, and the game time scale
            // drops to 0.
            Assert.True(settings.isInGameMenu && settings.retryButton.activeSelf && !settings.backButton.activeSelf);
            Assert.True(camera.gameMenuOpened);
            Assert.Equal(0f, common.gameTimeScale);

            // Retry closes the window and the menu and sets the target time scale back to 1.
            UiParts.Press(settings.retryButton);
            Assert.False(camera.gameMenuOpened);
            Assert.Equal(1f, common.targetGameTimeScale);
            Assert.Null(GameObject.Find("Settings_window(Clone)"));
        }
    }
}
