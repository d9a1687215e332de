/*
 * Drives the main menu through scripted clicks and waits, then checks what appears on screen, the
 * scene objects and the signed-in user's level data. Each case signs a fresh player in on its own
 * temporary save folder, changes experience, supply or chosen units directly on the user, and
 * reads the rendered text returned by Act. The last case builds level records without a scene and
 * traces how experience turns into levels, owed ability picks and the cap.
 */
using System.Collections.Generic;
using CymeRo.DB;
using CymeRo.Menu;
using CymeRo.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainMenuTests
    {
        /// <summary>
        /// The rotating preview unit; its type, race, mesh and bonus stats show what the menu last
        /// chose.
        /// </summary>
        static CymeRo.System.Unit Dummy() => Game.Find<UIRotateRenderObject>("RenderObject").unitDummy;

        [Fact]
        public void ShownUnitChangesEveryFiveSecondsUntilPicked()
        {
            var game = Game.SignedIn();
            var dummy = Dummy();
            var seen = new List<int> { dummy.numberUnitType };
            // Ten waits of 2.5 s cover 25 s; only a changed type is appended, so seen holds
            // distinct consecutive types.
            for (int i = 0; i < 10; i++)
            {
                game.Act("wait 2.5");
                if (dummy.numberUnitType != seen[^1]) seen.Add(dummy.numberUnitType);
            }
            // 25 s: four or five changes, each to the next type, wrapping after 4.
            Assert.InRange(seen.Count, 5, 6);
            // Types run 0 to 4, so from 4 the next expected is (4 + 1) % 5 = 0.
            for (int i = 1; i < seen.Count; i++) Assert.Equal((seen[i - 1] + 1) % 5, seen[i]);

            game.Act("click MainMenu(Clone) OnSelectDummy 3");
            // Six seconds is longer than one five-second change, so type 3 still showing proves
            // picking stopped the cycle.
            game.Act("wait 6");
            Assert.Equal(3, dummy.numberUnitType);
            Assert.Equal("Archer0", dummy.rootSkin.sharedMesh.name);
        }

        [Fact]
        public void ChangingRaceShowsThatRaceAndKeepsIt()
        {
            var game = Game.SignedIn();
            game.Act("click MainMenu(Clone) OnSelectDummy 3");
            // The race changes while the picked type stays at 3, and the choice is stored on the
            // user as well as on the preview.
            game.Act("click MainMenu(Clone) OnChangeUnitRace 1");
            var dummy = Dummy();
            Assert.Equal(1, dummy.numberUnitRace);
            Assert.Equal(3, dummy.numberUnitType);
            Assert.Equal("Archer1", dummy.rootSkin.sharedMesh.name);
            Assert.Equal(1, game.scene.gameManager.thisUser.GetSelectRace());
        }

        [Fact]
        public void ButtonsShowExperienceLevelAndSupply()
        {
            var game = Game.SignedIn();
            var user = game.scene.gameManager.thisUser;
            // Race thresholds start at 300, so 330 gives level 2 with 30 left over out of 600; 30
            // / 600 is the 0.05 fill checked below.
            user.GetLevelRace(0).GetBaseLevel().AddExperienceUnit(330, false);
            // Unit thresholds start at 100, so 150 gives level 2 with 50 of 200.
            user.GetLevelRace(0).GetLevelCurrentUnit(0).AddExperienceUnit(150, true);
            user.GetLevelRace(0).GetLevelCurrentUnit(4).AddExperienceUnit(100000, true);
            var screen = game.Act("wait 0.1");
            Assert.Contains("Race0Experience: 30/600 (Lvl: 2)", screen);
            Assert.Contains("Unit0Experience: 50/200 (Lvl: 2)", screen);
            // Level 10 is the cap: the bar stays full at the last threshold.
            Assert.Contains("Unit4Experience: 1700/1700 (Lvl: 10)", screen);
            Assert.Equal(0.05f, Game.Find<Image>("Race0Progress").fillAmount, 3);
            Assert.Equal(1f, Game.Find<Image>("Unit4Progress").fillAmount, 3);
            Assert.NotNull(GameObject.Find("Race0LevelUp"));
            Assert.NotNull(GameObject.Find("Unit0LevelUp"));
            // Only race 0 and unit 0 gained levels, so the level-up markers for race 1 and unit 1
            // stay absent.
            Assert.Null(GameObject.Find("Race1LevelUp"));
            Assert.Null(GameObject.Find("Unit1LevelUp"));
            Assert.NotNull(GameObject.Find("PlayActive"));
            Assert.Null(GameObject.Find("PlayLocked"));

            // A new user starts with 10 supply; ten spends reach 0, which swaps the active play
            // button for the locked one.
            for (int i = 0; i < 10; i++) user.SpendSupply();
            Assert.Contains("SupplyCount: 0", game.Act("wait 0.1"));
            Assert.Null(GameObject.Find("PlayActive"));
            Assert.NotNull(GameObject.Find("PlayLocked"));
        }

        [Fact]
        public void UnitLearnsAbilitiesAndStatsWindowSumsThem()
        {
            var game = Game.SignedIn();
            var level = game.scene.gameManager.thisUser.GetLevelRace(0).GetLevelCurrentUnit(3);
            // 300 covers the 100 and 200 thresholds exactly, leaving 0 experience at level 3.
            level.AddExperienceUnit(300, true);  // two levels at once: two abilities owed
            var screen = game.Act("click MainMenu(Clone) OnSelectDummy 3");
            Assert.Contains("[shown] AbilityPanel", screen);
            Assert.Contains("Ability0Choice: attack +2", screen);
            Assert.Contains("Ability1Choice: health +10", screen);
            Assert.Contains("StatsLevel: 3", game.Act("click MainMenu(Clone) OnOpenStatWindow"));
            Assert.Null(GameObject.Find("ImprovementsTitle"));

            // Learning closes the stats window; the next level's single choice follows.
            screen = game.Act("click MainMenu(Clone) OnLearningAbility 0");
            Assert.Contains("[hidden] StatsWindow", screen);
            Assert.Null(GameObject.Find("Ability1"));
            Assert.NotNull(GameObject.Find("AbilityPanel"));
            Assert.Equal("attack +2", GameObject.Find("Ability0Choice").GetComponent<TMPro.TMP_Text>().text);
            screen = game.Act("click MainMenu(Clone) OnLearningAbility 0");
            Assert.Contains("[hidden] AbilityPanel", screen);
            Assert.Null(GameObject.Find("Unit3LevelUp"));
            // Choice 0 is stored as ability number 1 at level 2 and 3 at level 3, and the
            // preview's bonus stats carry the same numbers.
            Assert.Equal(new[] { 1, 3 }, level.GetNumbersAbility()[..2]);
            Assert.Equal(new[] { 1, 3 }, Dummy().bonusStats.ConvertAll(b => b.indexAbility));

            // Two attack +2: one summed cell.
            screen = game.Act("click MainMenu(Clone) OnOpenStatWindow");
            Assert.Contains("StatName0: Attack", screen);
            // Formatted with N2 rather than a literal so the expected text follows the current
            // culture's number format.
            Assert.Contains("StatCount0: +" + string.Format("{0:N2}", 4f), screen);
            var list = Game.Find<ImprovementList>("Improvements");
            Assert.Single(list.improvementStrings);

            game.Act("click MainMenu(Clone) OnCloseStatWindow");
            // Closing clears the row list and destroys every row object; reopening rebuilds one
            // row from the learned abilities.
            Assert.Empty(list.improvementStrings);
            Assert.Equal(0, list.contentObject.childCount);
            Assert.Null(GameObject.Find("StatsWindow"));
            game.Act("click MainMenu(Clone) OnOpenStatWindow");
            Assert.Single(list.improvementStrings);
            Assert.Equal(1, list.contentObject.childCount);

            // Through the list: a kind fills the started row's free cell and is named; a third opens
            // a row; a kind shown before, also in a last cell, adds to its own cell, a percent too.
            var user = game.scene.gameManager.thisUser;
            var rows = list.improvementStrings;
            var kind = ImprovementList.TypeValue.adding;
            // Row 0 holds attack in its first cell, so armor takes the second cell and gets its
            // name there.
            list.SpawnString(user, ImprovementList.DataString.TypeImprovement.armor, 1, kind, false, false);
            Assert.Equal("Armor", rows[0].nameText[1].text);
            // Both cells of row 0 are busy, so dodge as a third kind opens row 1.
            list.SpawnString(user, ImprovementList.DataString.TypeImprovement.dodge, 0.15f, kind, true, true);
            list.SpawnString(user, ImprovementList.DataString.TypeImprovement.attack, 2, kind, false, false);
            list.SpawnString(user, ImprovementList.DataString.TypeImprovement.dodge, 0.05f, kind, true, true);
            list.SpawnString(user, ImprovementList.DataString.TypeImprovement.armor, 1, kind, false, false);
            Assert.Equal(2, rows.Count);
            // Attack 4 + 2 = 6 and armor 1 + 1 = 2 add to their own cells instead of opening rows.
            Assert.Equal(new[] { "+" + string.Format("{0:N2}", 6f), "+" + string.Format("{0:N2}", 2f) }, System.Array.ConvertAll(rows[0].countText, t => t.text));
            // Dodge 0.15 + 0.05 = 0.20 is shown as a percent; row 1 still uses one cell.
            Assert.Equal(("+20%", 1), (rows[1].countText[0].text, rows[1].busyCell));

            // Closed rows no longer follow the language.
            var closedName = rows[0].nameText[0];
            // Closing destroys the row objects, but the kept text reference still holds what was
            // written before the language switch.
            game.Act("click MainMenu(Clone) OnCloseStatWindow");
            game.Act("click Language OnChangeLanguage 1");
            Assert.Equal("Attack", closedName.text);
        }

        [Fact]
        public void BaseLearnsAbilityWhileUnitsCycle()
        {
            var game = Game.SignedIn();
            var baseLevel = game.scene.gameManager.thisUser.GetLevelRace(0).GetBaseLevel();
            // 300 reaches the race threshold exactly: one level, one ability owed.
            baseLevel.AddExperienceUnit(300, false);
            var screen = game.Act("wait 0.1");
            Assert.Contains("[shown] AbilityPanel", screen);
            Assert.Contains("Ability0Choice: health +50", screen);
            Assert.Contains("Ability1Choice: armor +1", screen);
            screen = game.Act("click MainMenu(Clone) OnLearningAbility 1");
            Assert.Contains("[hidden] AbilityPanel", screen);
            // Choice 1 of the base level is stored as number 2, and no choice is owed afterwards.
            Assert.Equal(2, baseLevel.GetNumbersAbility()[0]);
            Assert.False(baseLevel.accessAbility);
            Assert.Null(GameObject.Find("Race0LevelUp"));
            // A race-level ability leaves the preview unit's bonus stats empty.
            Assert.Empty(Dummy().bonusStats);
        }

        [Fact]
        public void LevelThresholdsCapAndOwedAbilities()
        {
            // Built without a scene; the second argument of AddExperienceUnit picks unit
            // thresholds (true) or race thresholds (false).
            var unit = new User_LevelUnitType();
            var building = new User_LevelUnitType();
            unit.AddExperienceUnit(99, true);
            building.AddExperienceUnit(299, false);
            Assert.Equal(1, unit.currentLevel);
            Assert.False(unit.accessAbility);
            unit.AddExperienceUnit(1, true);
            building.AddExperienceUnit(100, false);
            // 99 + 1 reaches the unit threshold of 100 exactly, leaving 0; the race record has
            // 399, which is 300 plus 99.
            Assert.Equal((2, 0), (unit.currentLevel, unit.GetExperience()));
            Assert.Equal((2, 99), (building.currentLevel, building.GetExperience()));

            // Several levels at once: 200 + 350 + 10 -> level 4, two more abilities owed.
            unit.AddExperienceUnit(560, true);
            Assert.Equal((4, 10), (unit.currentLevel, unit.GetExperience()));
            unit.AddNewAbility(1);
            unit.AddNewAbility(3);
            Assert.True(unit.accessAbility);
            unit.AddNewAbility(6);
            Assert.False(unit.accessAbility);
            // The ability array always has nine slots; unfilled slots stay 0.
            Assert.Equal(new[] { 1, 3, 6, 0, 0, 0, 0, 0, 0 }, unit.GetNumbersAbility());

            // The cap: level 10, experience held at the last threshold, nine abilities in all.
            unit.AddExperienceUnit(100000, true);
            Assert.Equal((10, 1700), (unit.currentLevel, unit.GetExperience()));
            // Slots 3 to 8 get 7, 9, … 17, so slot 8 holds 17 and nothing is owed.
            for (int i = 3; i < 9; i++) unit.AddNewAbility(i * 2 + 1);
            Assert.False(unit.accessAbility);
            Assert.Equal(17, unit.GetNumbersAbility()[8]);
        }
    }
}
