/*
 * Builds the three menu prefabs that BuildScene places, in order, in the menu state machine's
 * menuPrefabs: sign-in, main menu and battle menu. Each builder makes a root with Asset, hangs
 * named children under it with Obj, Text and Img, and points the game components' public fields at
 * them. Program later finds those children by name. MakeButton and MakeSetting are shared pieces,
 * reused for race, unit, ability and order buttons and for the settings sliders. MakeMainMenu
 * reads the races list, so MakeRaces has to run before it.
 */
using System.Collections.Generic;
using CymeRo.Controller;
using CymeRo.Menu;
using CymeRo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xsolla.Demo;

namespace Example
{
    /// <summary>
    /// The menu prefabs: the sign-in panel, the main menu and the battle menu.
    /// </summary>
    public partial class Scene
    {
        /// <summary>
        /// Only a title text is added under the root. The root comes from Asset and is given no
        /// parent.
        /// </summary>
        static GameObject MakeAuthorization()
        {
            var menu = Asset("Authorization");
            Text("AuthorizationTitle", menu.transform, "Sign in");
            return menu;
        }

        /// <summary>
        /// Gives the UIButton one text or image child for each slot it fills. Each child is named
        /// with the button's prefix plus Name, Price, Food, Time, Experience, Progress or LevelUp.
        /// For "Race0" this yields "Race0Name", "Race0Price" and so on, which keeps names unique
        /// across all buttons.
        /// </summary>
        static UIButton MakeButton(string name, Transform parent)
        {
            var go = Obj(name, parent);
            var button = Add<UIButton>(go);
            button.textButton = Text(name + "Name", go.transform);
            button.textPriceGold = Text(name + "Price", go.transform);
            button.textPriceFood = Text(name + "Food", go.transform);
            button.textPurchase = Text(name + "Time", go.transform);
            button.experienceCountText = Text(name + "Experience", go.transform);
            button.experienceProgressBar = Img(name + "Progress", go.transform);
            button.levelUpIcon = Img(name + "LevelUp", go.transform);
            return button;
        }

        /// <summary>
        /// Every setting gets a Slider child and a TMP_InputField child for the typed value. Both
        /// maxValue and factorValue are fixed at 100 for all five settings.
        /// </summary>
        static SettingsPanel MakeSetting(string name, Transform parent)
        {
            var panel = Add<SettingsPanel>(Obj(name, parent));
            panel.slider = Add<Slider>(Obj(name + "Slider", panel.transform));
            panel.valueText = Add<TMP_InputField>(Obj(name + "Value", panel.transform));
            panel.maxValue = 100;
            panel.factorValue = 100;
            return panel;
        }

        /// <summary>
        /// Windows start inactive and stay hidden until menu code activates them.
        /// </summary>
        static GameObject Window(string name, Transform parent) => Obj(name, parent, false);

        /// <summary>
        /// Fills a MainMenu and a WindowStats on the same root. The logout SimpleButton is passed
        /// in and becomes the simpleButton of four UIMainButtons: the exit window, the logout
        /// window, the Language object and the active play button.
        /// </summary>
        GameObject MakeMainMenu(SimpleButton logout)
        {
            var go = Asset("MainMenu");
            var t = go.transform;
            var menu = Add<MainMenu>(go);
            var stats = Add<WindowStats>(go);

            menu.enteringNewUserNickName = Window("EnterNickname", t);
            menu.inputFieldNickName = Add<TMP_InputField>(Obj("InputNickName", menu.enteringNewUserNickName.transform));
            menu.nameEditors = new List<UserProfileEntryInputFieldEditor> { Add<UserProfileEntryInputFieldEditor>(Obj("ProfileNickname", t)) };
            menu.usernameText = Text("UserName", t);
            menu.versionGame = Text("VersionText", t);
            menu.supplyCountText = Text("SupplyCount", t);
            menu.buttonAds = Obj("AdsButton", t);
            // wipeButton is assigned by reflection through Set, which also reaches non-public
            // fields.
            Set(menu, "wipeButton", Add<Button>(Obj("WipeButton", t)));
            menu.logoutButtonObject = Obj("LogoutButton", t);
            menu.exitGameWindow = Window("ExitWindow", t);
            Add<UIMainButton>(menu.exitGameWindow).simpleButton = logout;
            menu.logoutWindow = Window("LogoutWindow", t);
            menu.logoutButtonWindow = Add<UIMainButton>(menu.logoutWindow);
            menu.logoutButtonWindow.simpleButton = logout;
            Add<UIMainButton>(Obj("Language", t)).simpleButton = logout;

            // Both a PC and a mobile settings window exist, but all five setting panels are placed
            // under the mobile one.
            menu.settingsWindowPC = Window("SettingsPC", t);
            menu.settingsWindowMobile = Window("Settings", t);
            var settings = menu.settingsWindowMobile.transform;
            menu.graphicsSetting = MakeSetting("Graphics", settings);
            menu.volumeGameSetting = MakeSetting("Volume", settings);
            menu.cameraSensitivityAxisX = MakeSetting("SensitivityX", settings);
            menu.cameraSensitivityAxisY = MakeSetting("SensitivityY", settings);
            menu.cameraScroll = MakeSetting("Scroll", settings);

            var racePanel = Obj("RacePanel", t);
            var unitPanel = Obj("UnitPanel", t);
            // buttonsUI gathers the menu's top-level panels and buttons, including the race and
            // unit panels that the loops below fill.
            menu.buttonsUI = new List<GameObject> { racePanel, unitPanel, Obj("SettingsButton", t), Obj("ExitButton", t), Obj("LanguagePanel", t), Obj("SupplyPanel", t), Obj("StatsButton", t) };
            menu.basesRace = new List<CymeRo.System.UnitType>();
            menu.buttonsRace = new List<UIButton>();
            menu.buttonsUnit = new List<UIButton>();
            // Builds one race button per entry in races and stores that race's castle type in
            // basesRace at the same index. With the two races from MakeRaces this gives Race0 and
            // Race1.
            for (int r = 0; r < races.Count; r++)
            {
                menu.basesRace.Add(races[r].baseType);
                menu.buttonsRace.Add(MakeButton("Race" + r, racePanel.transform));
            }
            // Always builds five unit buttons, matching the five unit types that MakeRaces gives
            // each race.
            for (int u = 0; u < 5; u++) menu.buttonsUnit.Add(MakeButton("Unit" + u, unitPanel.transform));
            menu.abilityLearningPanel = Window("AbilityPanel", t);
            menu.abilityLearningName = new TMP_Text[2];
            menu.abilityLearningButtons = new UIButton[2];
            // Two ability buttons, because a level from MakeAbilities offers at most two bonuses.
            // Each button holds its own choice text, for example "Ability1Choice" under
            // "Ability1".
            for (int i = 0; i < 2; i++)
            {
                menu.abilityLearningButtons[i] = MakeButton("Ability" + i, menu.abilityLearningPanel.transform);
                menu.abilityLearningName[i] = Text("Ability" + i + "Choice", menu.abilityLearningButtons[i].transform);
            }
            // Index 0 is the active play button. Index 1 is a locked variant that starts inactive.
            menu.palyButtons = new[] { Obj("PlayActive", t), Obj("PlayLocked", t, false) };
            Add<UIMainButton>(menu.palyButtons[0]).simpleButton = logout;
            menu.renderSpriteDummy = Add<RawImage>(Obj("DummyImage", t));

            // WindowStats points back at the MainMenu. It gets its own inactive StatsWindow
            // holding the level text and the improvement list.
            stats.mainMenu = menu;
            stats.window = Window("StatsWindow", t);
            stats.levelText = Text("StatsLevel", stats.window.transform);
            var list = Add<ImprovementList>(Obj("Improvements", stats.window.transform));
            stats.improvementList = list;
            list.nameObject = Obj("ImprovementsTitle", list.transform, false);
            list.contentObject = Obj("ImprovementsContent", list.transform).transform;
            list.improvementStrings = new List<ImprovementString>();
            // The row prefab is a separate asset rather than a child of the list. It has room for
            // two stats per row, with name texts and count texts that start at "0", and its
            // ImprovementString component is left disabled.
            var row = Asset("ImprovementRow");
            var rowString = Add<ImprovementString>(row);
            rowString.maxCell = 2;
            rowString.nameText = new TMP_Text[] { Text("StatName0", row.transform), Text("StatName1", row.transform) };
            rowString.countText = new TMP_Text[] { Text("StatCount0", row.transform, "0"), Text("StatCount1", row.transform, "0") };
            rowString.typeDataString = new ImprovementList.DataString.TypeImprovement[2];
            rowString.enabled = false;
            list.improvementStringPrefab = row;
            // Each row pairs an English stat name with its second-language name. Column 0 also
            // becomes nameData.
            string[,] names =
            {
                { "Attack", "Атака" }, { "Armor", "Защита" }, { "Health", "Здоровье" }, { "Dodge", "Уворот" },
                { "Price", "Цена" }, { "Preparation", "Подготовка" }, { "Attack speed", "Скорость атаки" }, { "Speed", "Скорость бега" }
            };
            // Entry i gets its TypeImprovement by casting i, so the rows of names must follow the
            // enum's order. For i = 2 the entry is "Health" with TypeImprovement value 2.
            list.dataString = new ImprovementList.DataString[8];
            for (int i = 0; i < 8; i++)
                list.dataString[i] = new ImprovementList.DataString { nameData = names[i, 0], typeImprovement = (ImprovementList.DataString.TypeImprovement)i, namesString = new[] { names[i, 0], names[i, 1] } };
            return go;
        }

        /// <summary>
        /// Builds the battle HUD: a disabled UIManager with the gold text, an order panel of six
        /// buttons and an inactive reward window. The base cameras' controllers go to the UIEnter
        /// on the order panel.
        /// </summary>
        static GameObject MakeGameMenu(List<CameraController> controllers)
        {
            var go = Asset("GameMenu");
            var t = go.transform;
            var ui = Add<UIManager>(go);
            ui.enabled = false;
            ui.goldText = Text("Gold", t);
            var panel = Obj("OrderPanel", t);
            Add<UIEnter>(panel).cameraControllers = controllers;
            ui.buttonsUnit = new List<UIButton>();
            // Buttons 0 to 4 become Order0 to Order4 in buttonsUnit, and button 5 becomes
            // OrderBase in buttonBase. Each one gets a UIButtonBusy child whose icon, queue text
            // and timer are named from the button, e.g. "Order2Busy" holding "Order2Icon",
            // "Order2Queue" and "Order2Timer".
            for (int i = 0; i < 6; i++)
            {
                var button = MakeButton(i < 5 ? "Order" + i : "OrderBase", panel.transform);
                var busy = Add<UIButtonBusy>(Obj(button.name + "Busy", button.transform));
                busy.icon = Img(button.name + "Icon", busy.transform);
                busy.text = Text(button.name + "Queue", busy.transform);
                busy.iconTimer = Img(button.name + "Timer", busy.transform);
                // The icon shows red when busy and green when free. The text shows red when busy
                // and white when free.
                busy.busy = Color.red;
                busy.free = Color.green;
                busy.textBusy = Color.red;
                busy.textFree = Color.white;
                button.buttonBusy = busy;
                if (i < 5) ui.buttonsUnit.Add(button); else ui.buttonBase = button;
            }
            ui.rewardWindow = Window("Reward", t);
            var reward = ui.rewardWindow.transform;
            ui.resultText = Text("Result", reward);
            ui.experienceBaseText = Text("RewardBase", reward);
            // Five unit reward texts, one per unit order button, alongside RewardBase for the
            // castle. RewardAds starts hidden.
            ui.experienceUnitsText = new TMP_Text[5];
            for (int i = 0; i < 5; i++) ui.experienceUnitsText[i] = Text("RewardUnit" + i, reward);
            ui.adsMark = Obj("RewardAds", reward, false);
            return go;
        }
    }
}
