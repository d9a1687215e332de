/*
 * Starts a battle from the menu and works on its two Base objects: the player's, found by the
 * scene manager's player number, and the other one. The checks cover gold, order queues, the units
 * that come out, damage, experience and the end-of-battle reward. Battle is the shared setup that
 * every other test builds on, and it can start a second battle in a session that is already
 * running. Spawn forces one unit out of a base at once, and Hit makes a unit deal its blow. Game
 * time moves only through "wait <seconds>" commands. Results are read both from fields and from
 * the screen text that Act returns.
 */
using System;
using System.Linq;
using CymeRo.System;
using CymeRo.UI;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Tests
{
    public class BattleTests
    {
        const string Order = "click GameMenu(Clone) OnOrderUnit ";

        /// <summary>
        /// The player's opponent is read as index 1 - playerNumber, which picks the other of the
        /// two bases.
        /// </summary>
        static (Program, Base me, Base foe) Battle(Program game = null)
        {
            game ??= Game.SignedIn();
            // Seeding just before the play click makes whatever the battle setup draws from Random
            // repeat between runs.
            Random.InitState(7);
            game.Act("click PlayActive OnNextScene 2");
            game.Act("wait 1");
            var sm = game.scene.sceneManager;
            return (game, sm.bases[sm.playerNumber], sm.bases[1 - sm.playerNumber]);
        }

        // A unit of that type out of the base's queue at once.
        static Unit Spawn(Program game, Base b, int type)
        {
            // The gold of 1000 keeps the order from being refused for its price. The zeroed timer
            // lets the short wait release the unit, and the newest unit is then last in unitGroup.
            b.gold = 1000;
            b.OrderUnit(type);
            b.timerQueueUnits = 0;
            game.Act("wait 0.04");
            return b.unitGroup.Last();
        }

        /// <summary>
        /// Resets takeDamage and calls Damage. The tests read the target's health straight after
        /// the call.
        /// </summary>
        static void Hit(Unit u) { u.takeDamage = false; u.Damage(); }

        [Fact]
        public void PlayStartsBattleWithBothBasesRebuilt()
        {
            var game = Game.SignedIn();
            var sm = game.scene.sceneManager;
            game.Act("click Language OnChangeLanguage 1");
            game.Act("click MainMenu(Clone) OnChangeUnitRace 1");
            var old = sm.bases.ToArray();
            // The camera is moved to zero first, so the check below shows that starting the battle
            // sets its position to (0, 30, -60).
            sm.cameraObjects[0].transform.position = Vector3.zero;
            Random.InitState(1);
            var screen = game.Act("click PlayActive OnNextScene 2") + game.Act("wait 1");

            int sky = Array.IndexOf(sm.skyboxMaterials, RenderSettings.skybox);
            // The light takes the colour paired with the chosen skybox. Its intensity is 1 for
            // skybox 0 and 0.5 for any other.
            Assert.True(sm.directionalLight.color == sm.colorsLight[sky] && sm.directionalLight.intensity == (sky == 0 ? 1 : 0.5f));
            Assert.True(sm.cameraObjects[0].transform.position == new Vector3(0, 30, -60));
            for (int i = 0; i < 2; i++)
            {
                var b = sm.bases[i];
                // The bases held before play compare equal to null afterwards, and the new ones
                // are named Base0 and Base1.
                Assert.True(old[i] == null && b.name == "Base" + i);
                Assert.Same(sm.bases[1 - i], b.enemyBase);
                Assert.Same(sm.bases[1 - i].transform, b.thisBase.globalTarget);
                Assert.Equal((500f, 1, 105), (b.thisBase.health, b.levelBase, b.gold));
            }
            var me = sm.bases[sm.playerNumber];
            // The player's base is not run by the computer and uses race 1, chosen in the menu
            // above. The other base is the easy computer with a bonus of -0.15.
            Assert.Equal((false, 1), (me.aI, me.thisBase.numberUnitRace));
            Assert.Equal((true, AIComplexity.easy, -0.15f), (me.enemyBase.aI, me.enemyBase.aIComplexity, me.enemyBase.bonusAI));
            // Language 1, set above, gives the localized unit names on the order buttons.
            foreach (var text in new[] { "Order0Name: Мечник", "Order3Price: 25", "Order4Time: 5" })
                Assert.Contains(text, screen);
        }

        [Fact]
        public void OrderedUnitsArePaidQueuedAndComeOut()
        {
            var (game, me, foe) = Battle();
            var screen = game.Act(Order + 3) + game.Act(Order + 3);
            Assert.Contains("Gold: 5", game.Act(Order + 4)); // 105 - 25 - 25 - 50
            Assert.Contains("Order3Queue: 2", screen);
            var archers = Game.Find<UIButtonBusy>("Order3Busy");
            var knights = Game.Find<UIButtonBusy>("Order4Busy");
            // The queue is 3, 3, 4, so the archers in front are busy with a count of 2, while the
            // knight is counted as 1 but is not busy and has a timer of 0.
            Assert.Equal((2, true), (archers.countBusy, archers.isBusy));
            Assert.Equal((1, false, 0f), (knights.countBusy, knights.isBusy, knights.timer));
            Assert.True(Game.Find<Image>("Order4Icon").enabled);

            game.Act(Order + 0); // 20 > 5: nothing ordered
            Assert.Equal((5, 0), (me.gold, Game.Find<UIButtonBusy>("Order0Busy").countBusy));
            Assert.Equal(new[] { 3, 3, 4 }, me.queueUnits);

            // After 1.5 s the first archer is still being made, and the Order3Timer fill mirrors
            // the button's timer. After 2.3 s in all, it has come out.
            game.Act("wait 1.5");
            Assert.InRange(archers.timer, 0.7f, 0.9f);
            Assert.Equal(archers.timer, Game.Find<Image>("Order3Timer").fillAmount);
            Assert.Empty(me.unitGroup);
            game.Act("wait 0.8");
            var archer = Assert.Single(me.unitGroup);
            Assert.Equal((3, 70f, me.thisBase.numberTeam), (archer.numberUnitType, archer.health, archer.numberTeam));
            Assert.True(archer.myBase == me && archer.globalTarget == foe.transform);
            Assert.True(Vector3.Distance(archer.transform.position, me.spawnPoint.position) < 2);
        }

        [Fact]
        public void FallenBuildingEndsBattleAndNextBattleStarts()
        {
            var (game, me, foe) = Battle();
            var user = game.scene.gameManager.thisUser;
            var unit = Spawn(game, me, 0);
            (me.totalExperienceBase, foe.thisBase.health) = (120, 0);
            var screen = game.Act("wait 0.1") + game.Act("wait 0.5");
            Assert.Contains("Result: Victory\nRewardBase: 120", screen); // factorWin 1
            // No ad was watched, so the ad reward button is absent.
            Assert.True(GameObject.Find("RewardAds") == null);
            Assert.Equal((1, 1), (user.GetBattleCount(), user.GetBattleWinCount()));
            Assert.False(unit.enabled);

            screen = game.Act("click GameMenu(Clone) OnExitBattle");
            // The 120 reward lands on race 0, shown as 120 of 300 at level 1.
            Assert.Contains("Race0Experience: 120/300 (Lvl: 1)", screen); // the main menu again

            (_, me, _) = Battle(game);
            Assert.True(GameObject.Find("GameMenu(Clone)") != null && GameObject.Find("Reward") == null);
            // A second battle starts afresh at 105 gold.
            Assert.Equal(105, me.gold);
            (me.totalExperienceBase, me.thisBase.health) = (50, -1);
            screen = game.Act("wait 0.1");
            Assert.Contains("Result: Defeat\nRewardBase: 25", screen); // factorDef 0.5
            Assert.Equal((2, 1), (user.GetBattleCount(), user.GetBattleWinCount()));
        }

        [Fact]
        public void MeleeDamageDodgeKillRewardAndSinking()
        {
            var (game, me, foe) = Battle();
            var sword = Spawn(game, me, 0);
            var knight = Spawn(game, foe, 4);
            Assert.Equal((170f, 2f), (knight.health, knight.armor)); // easy computer: 200 x 0.85
            knight.transform.position = sword.transform.position + new Vector3(0, 0, 2);
            sword.aITarget.FixedTarget(knight.transform);
            knight.aITarget.FixedTarget(sword.transform);
            knight.dodgeMelee = sword.dodgeMelee = -1; // always hit

            Hit(sword);
            Assert.Equal(160f, knight.health, 3); // 12 - 2
            Hit(knight);
            // The player's swordsman starts at 100 health: 100 - 10.2 = 89.8.
            Assert.Equal(89.8f, sword.health, 3); // 12 x 0.85; the computer gains no experience
            Assert.Equal(0f, foe.totalExperienceBase);
            knight.armor = 20; // no damage below 0
            // With 20 armour against 12 damage, health does not go up. With a dodge of 100, the
            // next blow misses, and the knight stays at 160.
            Hit(sword);
            (knight.armor, knight.dodgeMelee) = (2, 100);
            Hit(sword);
            Assert.Equal(160f, knight.health, 3);

            (knight.dodgeMelee, knight.health) = (-1, 5);
            int gold = me.gold;
            Hit(sword);
            Assert.Equal(gold + 25 + 12, me.gold); // reward 25 + round(25 x 0.5)
            // The kill gives 20 experience both to the base total and to unit type 0.
            Assert.Equal((20f, 20f), (me.totalExperienceBase, me.totalExperienceUnits[0]));

            // After 1.5 s the dead knight has its collider off, has sunk below y = 0 and is still
            // in unitGroup. Two seconds later it is destroyed and removed.
            game.Act("wait 1.5");
            Assert.True(!knight.thisCollider.enabled && knight.transform.position.y < 0 && foe.unitGroup.Contains(knight));
            game.Act("wait 2");
            Assert.True(knight == null && !foe.unitGroup.Contains(knight));
        }

        [Fact]
        public void ArrowHitsItsTargetAndShieldAddsArmour()
        {
            var (game, me, foe) = Battle();
            var archer = Spawn(game, me, 3);
            var shieldman = Spawn(game, foe, 1);
            // Calling SetupUnit a second time must not add the shield's 3 armour again.
            shieldman.SetupUnit();
            Assert.Equal(3f, shieldman.armor); // 0 + shield 3, once
            shieldman.transform.position = archer.transform.position + new Vector3(0, 0, 10);
            shieldman.dodgeMelee = -1;
            archer.aITarget.FixedTarget(shieldman.transform);
            // Shoot sends an Arrow(Clone) that has to cover the 10 units. Health changes only once
            // the arrow arrives, and the arrow is gone after the hit.
            archer.Shoot();
            Assert.Equal(102f, shieldman.health, 3); // 120 x 0.85, not hit yet
            Assert.True(GameObject.Find("Arrow(Clone)") != null);
            game.Act("wait 1");
            Assert.Equal(97f, shieldman.health, 3); // 8 - 3
            Assert.True(GameObject.Find("Arrow(Clone)") == null);
        }

        [Fact]
        public void ComputerDifficultyFollowsAdBattlesAndWins()
        {
            var game = Game.SignedIn();
            var user = game.scene.gameManager.thisUser;
            // Adds wins, then losses, until the user has the given counts. It then starts a
            // battle, checks the computer's level, bonus and behaviour slot, and leaves.
            void Check(int battles, int wins, AIComplexity level, float bonus)
            {
                while (user.GetBattleWinCount() < wins) user.AddBattle(true);
                while (user.GetBattleCount() < battles) user.AddBattle(false);
                var (_, _, foe) = Battle(game);
                // For hard, the bonus is compared as -|bonus|, so either +0.15 or -0.15 passes.
                Assert.Equal((level, bonus), (foe.aIComplexity, level == AIComplexity.hard ? -Math.Abs(foe.bonusAI) : foe.bonusAI));
                Assert.Same(foe.aIBehaviors[(int)level], foe.curAIBehavior);
                game.Act("click GameMenu(Clone) OnExitBattle");
            }
            Check(2, 2, AIComplexity.easy, -0.15f);
            // 9 battles with 2 wins raise the computer to normal at -0.1. A rewarded ad brings it
            // back to easy, and 12 battles with 3 wins make it hard.
            Check(9, 2, AIComplexity.normal, -0.1f);
            game.Act("click MainMenu(Clone) OnShowAds RewardedVideo");
            Check(9, 2, AIComplexity.easy, -0.15f);
            Check(12, 3, AIComplexity.hard, -0.15f); // +-0.15
        }

        [Fact]
        public void QueueCostsTimesLevelUpAndIncome()
        {
            var (game, me, foe) = Battle();
            me.gold = 100;
            // An archer at 25 and a shieldman at 30 leave 100 - 55 = 45.
            Assert.True(me.OrderUnit(3) && me.OrderUnit(1));
            Assert.False(me.OrderLevelUp()); // 50 > 45
            Assert.Equal(45, me.gold);
            game.Act("wait 2.4");
            Assert.Empty(me.unitGroup);
            // The archer comes out between 2.4 and 2.6 s. Only then does the shieldman's timer
            // start, at just under 3 s.
            game.Act("wait 0.2");
            Assert.Equal(3, Assert.Single(me.unitGroup).numberUnitType);
            Assert.InRange(me.timerQueueUnits, 2.8f, 3f); // the Shieldman only starts now

            me.gold = 50;
            Assert.True(me.OrderLevelUp());
            // The level-up takes the last 50 gold and a 10 s timer, which is cut short just below.
            Assert.Equal((0, 10f), (me.gold, me.timerQueueBase));
            me.timerQueueBase = 0.01f;
            Assert.Contains("OrderBasePrice: 100", game.Act("wait 0.1"));
            // At level 2 the queue is empty, and the next level-up is shown at 100.
            Assert.Equal((2, 0), (me.levelBase, me.queueBase));
            int gold = me.gold;
            game.Act("wait 1");
            // Over one second at level 2, gold rises by 10.
            Assert.Equal(gold + 10, me.gold);

            // A deactivated base stops both its income and its unit timer.
            me.ActiveBase(false);
            float timer = me.timerQueueUnits;
            game.Act("wait 1");
            Assert.Equal((gold + 10, timer), (me.gold, me.timerQueueUnits));

            Assert.Empty(foe.queueUnits); // at 6 s the computer orders a unit and a level up
            game.Act("wait 0.6");
            Assert.Equal((1, 1), (foe.queueUnits.Count, foe.queueBase));
        }

        [Fact]
        public void RewardAfterAdIsDoubledAndFloored()
        {
            var game = Game.SignedIn();
            game.Act("click MainMenu(Clone) OnShowAds RewardedVideo");
            var (_, me, foe) = Battle(game);
            me.totalExperienceBase = 33.3f;
            me.totalExperienceUnits[2] = 10.4f;
            foe.thisBase.health = 0;
            var screen = game.Act("wait 0.1");
            Assert.Contains("RewardBase: 66", screen); // floor(33.3 x 1 x 2)
            // 10.4 x 2 = 20.8, floored to 20.
            Assert.Contains("RewardUnit2: 20", screen);
            // Because an ad was watched before the battle, the ad reward button is shown.
            Assert.True(GameObject.Find("RewardAds") != null);
        }
    }
}
