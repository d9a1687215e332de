/*
 * Runs the whole program on scripted input and checks battle-scene behaviour: sign-in order,
 * rewarded ads, camera input, clouds by graphics level and scenery. Most cases sign in, start a
 * battle with OnNextScene 2, then change bases or user settings directly and run frames with Act.
 * Console streams and ad state are swapped within a case and restored in finally blocks.
 */
using System;
using System.IO;
using CymeRo;
using CymeRo.Controller;
using CymeRo.System;
using Example;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Tests
{
    public class SceneTests
    {
        static Base PlayerBase(SceneManager s) => s.bases[s.playerNumber];
        /// <summary>
        /// Indexes two bases by player number, so the other side is 1 - playerNumber.
        /// </summary>
        static Base EnemyBase(SceneManager s) => s.bases[1 - s.playerNumber];

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        static Program InBattle()
        {
            var game = Game.SignedIn();
            game.Act("click PlayActive OnNextScene 2");
            Assert.True(game.scene.sceneManager.startGame);
            return game;
        }

        [Fact]
        public void StartShowsSignInThenMainMenu()
        {
            var folder = Game.NewFolder();
            // Sign in, name the player, then confirm exit and save; the trailing wait is there to
            // show input stops after quitting.
            var input = "click XsollaLogin SignIn alice\ntype InputNickName Alice\nclick MainMenu(Clone) OnEnteringNickName\n"
                + "click MainMenu(Clone) OnExitWindow true\nclick ExitWindow OnSaveUser true\nwait 1\n";
            var output = new StringWriter();
            // The console streams are put back in finally so a failed run cannot leave later cases
            // reading this input.
            var (stdin, stdout) = (Console.In, Console.Out);
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            try { Program.Main(new[] { folder }); }
            finally { Console.SetIn(stdin); Console.SetOut(stdout); }

            var text = output.ToString();
            int signIn = text.IndexOf("> click XsollaLogin SignIn alice");
            // Authorization and the login panel have to appear before the sign-in command is
            // echoed, so their index lies between 0 and that echo.
            Assert.InRange(text.IndexOf("[shown] Authorization(Clone)"), 0, signIn);
            Assert.InRange(text.IndexOf("[shown] XsollaLogin"), 0, signIn);
            foreach (var line in new[] { "[shown] MainMenu(Clone)", "[hidden] Authorization(Clone)", "UserName: Alice",
                "SupplyCount: 10", "Race0Experience: 0/300 (Lvl: 1)", "Unit4Experience: 0/100 (Lvl: 1)" })
                Assert.True(text.IndexOf(line) > signIn, line);
            // The game quits after the save: the last line is not played.
            Assert.DoesNotContain("> wait 1", text);
            // The save writes users.json into the folder passed to Main.
            Assert.True(File.Exists(Path.Combine(folder, "users.json")));
        }

        [Fact]
        public void WatchedAdMakesComputerEasyAndDoublesReward()
        {
            var game = Game.SignedIn();
            var scene = game.scene.sceneManager;
            var user = game.scene.gameManager.thisUser;
            // Three won battles: without the ad the computer would be hard.
            for (int i = 0; i < 3; i++) user.AddBattle(true);
            game.Act("click MainMenu(Clone) OnShowAds RewardedVideo");
            Assert.True(scene.rewardAds);
            Assert.Null(GameObject.Find("AdsButton"));

            game.Act("click PlayActive OnNextScene 2");
            Assert.True(scene.startGame);
            Assert.Equal(AIComplexity.easy, EnemyBase(scene).aIComplexity);
            // After the ad, the enemy gets the easy setting with a -0.15 bonus instead of the
            // setting three wins would give.
            Assert.Equal(-0.15f, EnemyBase(scene).bonusAI);

            PlayerBase(scene).totalExperienceBase = 50;
            EnemyBase(scene).thisBase.health = 0;
            var screen = game.Act("wait 0.1");
            Assert.Contains("Result: Victory", screen);
            // 50 base experience times 1 for a win times 2 for the ad gives 100.
            Assert.Contains("RewardBase: 100", screen);  // 50 x win 1 x ad 2
            Assert.NotNull(GameObject.Find("RewardAds"));

            game.Act("click GameMenu(Clone) OnExitBattle");
            // Leaving the battle clears the ad flag, so the doubled reward lasts one battle.
            Assert.False(scene.rewardAds);
        }

        [Fact]
        public void AdBeforeSetUpIsAnErrorNotAReward()
        {
            // Built, no frame run yet: SceneManager.Start (SetupAds) has not run.
            var game = new Program(Game.NewFolder());
            var scene = game.scene.sceneManager;
            // The listener is added by hand because no frame has run to add it.
            Advertisement.AddListener(scene);
            var errors = new StringWriter();
            var stderr = Console.Error;
            Console.SetError(errors);
            // The error goes to standard error, which is captured here and restored afterwards.
            try { scene.StartAds("RewardedVideo"); }
            finally { Console.SetError(stderr); }
            Assert.Contains("Show before Initialize", errors.ToString());
            Assert.False(scene.rewardAds);

            // The failed ad let go of the show: the next ones play. Only the rewarded one rewards.
            Advertisement.Initialize("id", false);
            // After Initialize, an interstitial plays but does not set the reward flag; only the
            // rewarded video does.
            scene.StartAds("Interstitial");
            Assert.False(scene.rewardAds);
            scene.StartAds("RewardedVideo");
            Assert.True(scene.rewardAds);
        }

        [Fact]
        public void CameraMovesByUserSettingsUnlessPointerOverUI()
        {
            var game = InBattle();
            var user = game.scene.gameManager.thisUser;
            user.SetCameraSensitivity(new Vector2(0.25f, 1));
            user.SetCameraScroll(0.1f);
            // The camera of the local player's side, which is also the active one.
            var camera = game.scene.sceneManager.cameraObjects[game.scene.sceneManager.playerNumber].transform;
            Assert.True(camera.gameObject.activeSelf);
            var start = camera.position;
            game.Act("axis Horizontal 1");
            // 5 frames x 0.02 s x speed 20 x sensitivity 0.25, sideways on the ground.
            var moved = camera.position - start;
            Assert.Equal(0.5f, moved.magnitude, 3);
            Assert.Equal(0f, moved.y, 3);
            // A dot product of 0 with forward and a y of 0 mean the move is sideways along the
            // ground.
            Assert.Equal(0f, Dot(moved, camera.forward), 3);

            game.Act("axis Horizontal 0");
            start = camera.position;
            game.Act("axis Mouse ScrollWheel 1");
            game.Act("axis Mouse ScrollWheel 0");
            // Per frame, along the view: 1 x scroll 0.1 x speed 20.
            Assert.Equal(10f, Dot(camera.position - start, camera.forward), 3);

            game.Act("pointer OrderPanel enter");
            start = camera.position;
            game.Act("axis Horizontal 1");
            // With the pointer over the order panel, horizontal input leaves the camera where it
            // is.
            Assert.Equal(start, camera.position);
            Assert.True(camera.GetComponent<CameraController>().enteringUI);
            game.Act("pointer OrderPanel exit");
            // After the pointer leaves, the held axis moves the camera the same 0.5 as before.
            Assert.Equal(0.5f, (camera.position - start).magnitude, 3);
        }

        [Fact]
        public void CloudsOnlyWithHighGraphics()
        {
            var game = Game.SignedIn();
            var user = game.scene.gameManager.thisUser;
            var spawner = game.scene.sceneManager.cloudSpawner;
            var clouds = spawner.cloudsParent;
            user.SetGraphicsValue(3);
            UnityEngine.Random.InitState(2);
            game.Act("click PlayActive OnNextScene 2");
            game.Act("wait 1");
            Assert.False(spawner.enabled);
            // At graphics 3 the spawner is off; the two children of the parent are not spawned
            // clouds, since Cloud0 never appears.
            Assert.Equal(2, clouds.childCount);
            Assert.Null(GameObject.Find("Cloud0"));
            game.Act("click GameMenu(Clone) OnExitBattle");

            user.SetGraphicsValue(5);
            UnityEngine.Random.InitState(2);  // the 25 % off-roll misses
            game.Act("click PlayActive OnNextScene 2");
            Assert.True(spawner.enabled);
            var cloud = GameObject.Find("Cloud0");
            Assert.NotNull(cloud);
            Assert.True(clouds.childCount > 2);
            float x = cloud.transform.position.x;
            game.Act("wait 0.5");
            // Spawned clouds drift toward positive x.
            Assert.True(cloud.transform.position.x > x);
            // Put it just before the end: it passes and is destroyed.
            cloud.transform.position = new Vector3(99.9f, 35, 0);
            game.Act("wait 0.5");
            // Compared with == because Unity's overloaded equality reports a destroyed object as
            // null, which a plain reference check would not.
            Assert.True(cloud == null);
        }

        [Fact]
        public void SceneryLightAndSignInObjects()
        {
            var game = Game.SignedIn();
            var scenery = GameObject.Find("Scenery").transform;
            int shown = 0;
            for (int i = 0; i < scenery.childCount; i++) if (scenery.GetChild(i).gameObject.activeSelf) shown++;
            // Exactly one child of the scenery root is active.
            Assert.Equal(1, shown);

            var light = game.scene.sceneManager.directionalLight;
            Assert.Equal(LightShadows.None, light.shadows);
            Assert.False(Game.Find<NGSS_Directional>("DirectionalLight").enabled);

            var screen = game.Act("click PlayActive OnNextScene 2");
            Assert.Contains("[hidden] XsollaLogin", screen);
            Assert.Null(GameObject.Find("XsollaLogin"));
            // In battle the login panel and its demo controller are removed, and leaving the
            // battle brings both back.
            Assert.Null(GameObject.Find("DemoController"));
            screen = game.Act("click GameMenu(Clone) OnExitBattle");
            Assert.Contains("[shown] XsollaLogin", screen);
            Assert.NotNull(GameObject.Find("DemoController"));
        }
    }
}
