/*
 * Drives the game through text commands given to Act ("click <object> <method> <args>", "type
 * <field> <text>", "slide <slider> <value>"), and checks both the screen text that Act returns and
 * the user held by the game manager. Tests that check saving share one folder across runs.
 * Game.NewFolder makes the folder, Game.SignedIn or Game.Start runs the game on it, and Game.Exit
 * ends the run, so that a later Game.Start on the same folder reads back what was stored.
 */
using System.IO;
using CymeRo.Menu;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AccountTests
    {
        [Fact]
        public void NewUserGetsNicknamePromptThenNameAndVersion()
        {
            var folder = Game.NewFolder();
            // Bob is signed in and written to the folder first, so that alice's sign-in below
            // meets a user that already exists in the saved data.
            Game.Exit(Game.SignedIn("bob", folder));
            var game = Game.Start(folder);
            // Alice has no saved user in this folder, so signing in shows the nickname prompt and
            // sets newUser.
            Assert.Contains("[shown] EnterNickname", game.Act("click XsollaLogin SignIn alice"));
            Assert.True(game.scene.gameManager.newUser);

            // A name that another user has is cleared when the edit ends; an empty name asks again.
            game.Act("type InputNickName bobNick");
            Assert.Equal("", Game.Find<TMP_InputField>("InputNickName").text);
            game.Act("click MainMenu(Clone) OnEnteringNickName");
            Assert.True(GameObject.Find("EnterNickname") != null);

            game.Act("type InputNickName Al!ce");
            var screen = game.Act("click MainMenu(Clone) OnEnteringNickName");
            // The typed "Al!ce" is accepted as "Alce": the character "!" is dropped rather than
            // the whole name being refused.
            Assert.Contains("UserName: Alce", screen);
            Assert.Contains("VersionText: alpha - 1.0.0", screen);
            Assert.Contains("[hidden] EnterNickname", screen);
        }

        [Fact]
        public void LanguageChangesVersionPrefix()
        {
            var game = Game.SignedIn();
            // Language 1 swaps the version prefix and stays stored on the user as its language
            // number.
            Assert.Contains("VersionText: альфа - 1.0.0", game.Act("click Language OnChangeLanguage 1"));
            Assert.Equal(1, game.scene.gameManager.thisUser.GetLanguage());
        }

        [Fact]
        public void SettingsAreSavedAndKeptAfterRestart()
        {
            var folder = Game.NewFolder();
            var game = Game.SignedIn("alice", folder);
            game.Act("click MainMenu(Clone) OnOpenSettingWindow");
            // The slider value 0.6 is shown as 60. After the restart below, the user holds the
            // graphics value 3, while the panel reads back 0.6.
            Assert.Contains("GraphicsValue: 60", game.Act("slide GraphicsSlider 0.6"));
            // Typed above the maximum, from the default 50: clamped to 100, and 1 is kept.
            game.Act("type SensitivityYValue 300");
            Assert.Equal("100", Game.Find<TMP_InputField>("SensitivityYValue").text);
            // Typed 40 is stored as a sensitivity of 0.4, and the 300 typed above, clamped to 100,
            // is stored as 1.
            game.Act("type SensitivityXValue 40");
            // A panel shown at another factor reads typed text by that factor.
            var volume = Game.Find<SettingsPanel>("Volume");
            // With a factor of 10, the typed 4 reads as 4 / 10 = 0.4.
            volume.factorValue = volume.maxValue = 10;
            game.Act("type VolumeValue 4");
            Assert.Equal(0.4f, volume.valueSetting, 3);
            // The panels' values are applied with ChangeSettings before Exit, and the restart
            // reads them back from the folder.
            game.Act("click MainMenu(Clone) ChangeSettings");
            Game.Exit(game);
            Assert.True(Host.quit);

            game = Game.Start(folder);
            game.Act("click XsollaLogin SignIn alice");
            var user = game.scene.gameManager.thisUser;
            Assert.Equal("aliceNick", user.GetUserName());
            Assert.Equal(3, user.GetGraphicsValue());
            Assert.Equal(0.4f, user.GetCameraSensitivity().x, 3);
            Assert.Equal(1, user.GetCameraSensitivity().y, 3);
            game.Act("click MainMenu(Clone) OnOpenSettingWindow");
            Assert.Equal(0.6f, Game.Find<SettingsPanel>("Graphics").valueSetting, 3);
        }

        [Fact]
        public void LogoutAndSignInAgainKeepsTheUser()
        {
            var game = Game.SignedIn();
            var user = game.scene.gameManager.thisUser;
            // The logout window is opened first. Choosing scene 0 from it returns to the
            // authorization screen and clears isReadyUser.
            game.Act("click MainMenu(Clone) OnLogoutWindow true");
            var screen = game.Act("click LogoutWindow OnNextScene 0");
            Assert.Contains("[shown] Authorization(Clone)", screen);
            Assert.False(game.scene.gameManager.isReadyUser);

            game.Act("click XsollaLogin SignIn alice");
            // Signing in again with the same login yields the very same user object, with no
            // second entry in users, and its supply of 9 unchanged.
            Assert.Same(user, game.scene.gameManager.thisUser);
            Assert.Single(game.scene.gameManager.users);
            Assert.Equal(9, user.GetSupply());
        }

        [Fact]
        public void WipeStartsProgressOverAndKeepsName()
        {
            var folder = Game.NewFolder();
            var game = Game.SignedIn("alice", folder);
            var user = game.scene.gameManager.thisUser;
            // 400 experience lifts race 0 above level 1 before the wipe. The wipe then resets the
            // level to 1 and the battles to 0, and it rewrites users.json straight away without an
            // Exit.
            user.GetLevelRace(0).GetBaseLevel().AddExperienceUnit(400, false);
            user.AddBattle(true);
            game.Act("click WipeButton onClick");
            Assert.Equal(1, user.GetLevelRace(0).GetBaseLevel().currentLevel);
            Assert.Equal(0, user.GetBattleCount());
            Assert.Equal("aliceNick", user.GetUserName());
            Assert.Contains("\"battleCount\":0", File.ReadAllText(Path.Combine(folder, "users.json")));
        }

        [Fact]
        public void DemoUserIsNeverSaved()
        {
            var folder = Game.NewFolder();
            var game = Game.Start(folder);
            // Signing in with no login gives the demo user. No logout button is shown, and no
            // users.json exists even after Exit.
            Assert.Contains("UserName: DemoUser", game.Act("click XsollaLogin SignIn"));
            Assert.True(game.scene.gameManager.demoUser);
            Assert.True(GameObject.Find("LogoutButton") == null);
            Game.Exit(game);
            Assert.False(File.Exists(Path.Combine(folder, "users.json")));
        }
    }
}
