using System.Collections.Generic;
using CymeRo.Ability;
using CymeRo.DB;
using CymeRo.System;
using CymeRo.UI;
using TMPro;
using UnityEngine;
using Xsolla.Demo;

namespace CymeRo.Menu
{
    [AddComponentMenu("IPO N7 and guild Zalreria/Menu/Main Menu")]
    public class MainMenu : MonoBehaviour
    {
        [HideInInspector] public GameManager gameManager;
        [Tooltip("Окно ввода имени нового пользователя")] public GameObject enteringNewUserNickName;
        [Tooltip("Поле ввода имени пользователя")] public TMP_InputField inputFieldNickName;
        [Tooltip("Список кнопок для включения и отключения")] public List<GameObject> buttonsUI;
        [Tooltip("Редактирование имени пользователя")] public List<UserProfileEntryInputFieldEditor> nameEditors;
        [Tooltip("Кнопка рекламы")] public GameObject buttonAds;
        [Tooltip("Окно выхода из игры")] public GameObject exitGameWindow;
        [Tooltip("Окно выхода из аккаунта")] public GameObject logoutWindow;
        [Tooltip("Кнопка выхода из аккаунта в окне")] public UIMainButton logoutButtonWindow;
        [Tooltip("Версия игры")] public TMP_Text versionGame;

        [Space, Header("Данные пользователя")] [Tooltip("Имя пользователя")]
        public TMP_Text usernameText;

        [Tooltip("Кол-во провианта")] public TMP_Text supplyCountText;
        [Tooltip("Кнопка вайпа")] [SerializeField] private UnityEngine.UI.Button wipeButton;
        [Tooltip("Кнопка выхода из аккаунта")] public GameObject logoutButtonObject;

        [Space, Header("Настройки игры")] [Tooltip("Окно настроек под ПК")]
        public GameObject settingsWindowPC;

        [Tooltip("Окно настроек под мобильные устройства")]
        public GameObject settingsWindowMobile;

        private GameObject settingsWindow;
        [Tooltip("Графика")] public SettingsPanel graphicsSetting;
        [Tooltip("Громкость игры")] public SettingsPanel volumeGameSetting;
        [Tooltip("Чувствительность камеры по оси X")] public SettingsPanel cameraSensitivityAxisX;
        [Tooltip("Чувствительность камеры по оси Y")] public SettingsPanel cameraSensitivityAxisY;
        [Tooltip("Scroll камеры")] public SettingsPanel cameraScroll;

        [Space, Header("Меню рас")] [Tooltip("Список баз рас")]
        public List<UnitType> basesRace;

        [Tooltip("Список кнопок выбора расы")] public List<UIButton> buttonsRace;
        [Tooltip("Список кнопок выбора юнитов")] public List<UIButton> buttonsUnit;
        [Tooltip("Номер выбранной расы")] public int numberSelectRace;
        [Tooltip("Панель прокачки способностей")] public GameObject abilityLearningPanel;
        [Tooltip("Имена изучение способностей")] public TMP_Text[] abilityLearningName;
        [Tooltip("Кнопки изучение способностей")] public UIButton[] abilityLearningButtons;
        [Tooltip("Кнопки старта игры (0 - активна, 1 - не активна)")] public GameObject[] palyButtons = new GameObject[2];
        [HideInInspector] public WindowStats windowStats;
        private User_LevelUnitType curLevelUnit;
        private User_LevelUnitType curLevelBase;
        public int curNumberDummyType = 0;
        private UIUpdateRenderTexture updateRenderObject;
        [Tooltip("Спрайт прорисовки маникена")] public UnityEngine.UI.RawImage renderSpriteDummy;
        [HideInInspector] public bool isRandomDummy;
        private bool isSetupLevelRace = false;
        private bool accessAbility = false;
        private bool accessBaseAbility = false;
        private bool isLearningAbilityUnit = false;
        private bool readyMenu = false;
        // Записять тут, в массиве уровней для рас.
        private User_LevelUnitRace[] levelUnitRaces = new User_LevelUnitRace[4];
        private TextFilter textFilter = new TextFilter();
        private string[] textAccess = new string[]
        {
            "alpha - ",
            "альфа - "
        };
        public UIRotateRenderObject rotateRenderObject { get; private set; }
        public int language { get; private set; }
        private bool logoutDemo = false;
        private int[] currentNumberAbility = new int[2];

        private void Awake()
        {
            isRandomDummy = true;
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            gameManager.OnChgangeUserNameEvent += ChangeUserName;
            inputFieldNickName.onValueChanged.AddListener(CheckText);
            inputFieldNickName.onEndEdit.AddListener(CheckNickName);
            wipeButton.onClick.AddListener(OnWipe);
            gameManager.OnChgangeCurrentUserEvent += ChangeUser;
            gameManager.thisUser.OnChgangeLanguageEvent += OnChangeLanguage;
            // Menu buttons stay hidden until Update sees the user data ready.
            EnabledButtonsUI(false);
            logoutButtonWindow.gameManager = gameManager;

#if UNITY_STANDALONE
            settingsWindow = settingsWindowPC;
#else
            settingsWindow = settingsWindowMobile;
#endif
        }

        void OnWipe()
        {
            gameManager.OnWipe();
        }

        void ChangeUser(User curUser)
        {
            gameManager.thisUser.OnChgangeLanguageEvent += OnChangeLanguage;
        }

        private void OnChangeLanguage(int newLanguage)
        {
            language = newLanguage;
            string versionBundle = gameManager.gameSettings.versionGame;
            // The version must contain '-', because a -1 index would make Substring throw; for
            // "1.4.2-17", the text keeps "1.4.2".
            int indexNumberLastVersion = versionBundle.LastIndexOf('-');
            // The language number indexes textAccess, so only languages 0 and 1 have a prefix.
            versionGame.text = $"{textAccess[language]}{versionBundle.Substring(0, indexNumberLastVersion)}";
        }

        private void SetupLevelRace()
        {
            for (int i = 0; i < levelUnitRaces.Length; i++)
            {
                levelUnitRaces[i] = gameManager.thisUser.GetLevelRace(i);
            }
            SetNumberDummy(curNumberDummyType);
            AddBonusesStats();
        }

        void ChangeUserName(string newUsername)
        {
            usernameText.text = newUsername;
        }

        void CheckText(string txt)
        {
            inputFieldNickName.text = textFilter.CheckFiler(txt);
        }

        /// <summary>
        /// A nickname equal to an existing user name is cleared when editing ends, so duplicates
        /// cannot be submitted.
        /// </summary>
        void CheckNickName(string name)
        {
            int countUsers = gameManager.users.Count;
            for (int i = 0; i < countUsers; i++)
            {
                if (name == gameManager.users[i].GetUserName())
                {
                    inputFieldNickName.text = "";
                    return;
                }
            }
        }

        void OnLogoutDemo()
        {
            logoutButtonWindow.simpleButton.onClick.Invoke();
        }

        void Update()
        {
            if (gameManager != null)
            {
                if (gameManager.isReadyUser && !logoutDemo)
                {
                    if (gameManager.demoUser)
                    {
                        logoutButtonObject.gameObject.SetActive(false);
                    }
                    // The one-time menu setup runs on the first frame in which the user is ready.
                    if (!readyMenu)
                    {
                        EnabledButtonsUI(true);
                        readyMenu = true;
                        gameManager.waitingProgress.SetActive(false);
                        InstallSetting(false);
                        // These account names trigger an automatic logout after one second, with
                        // the menu hidden meanwhile.
                        if (usernameText.text == "testeGamer" || usernameText.text == "DemoUser" && !gameManager.demoUser)
                        {
                            EnabledButtonsUI(false);
                            gameManager.waitingProgress.SetActive(true);
                            logoutDemo = true;
                            Invoke("OnLogoutDemo", 1f);
                        }
                    }
                    // The nickname prompt opens whenever the user has no name and no nickname
                    // popup already exists under the canvas.
                    if (!enteringNewUserNickName.activeSelf && string.IsNullOrEmpty(gameManager.thisUser.GetUserName()) && !gameManager.canvasTransform.Find("pref_PopupEnterNickname"))
                    {
                        OnRenameUser();
                    }
                    // The render objects are searched for by name every frame until found, since
                    // they may appear after this menu starts.
                    if (GameObject.Find("CameraRenderObject") && updateRenderObject == null)
                    {
                        updateRenderObject = GameObject.Find("CameraRenderObject").GetComponent<UIUpdateRenderTexture>();
                        updateRenderObject.renderSpriteDummy = renderSpriteDummy;
                    }

                    if (GameObject.Find("RenderObject") && rotateRenderObject == null)
                    {
                        rotateRenderObject = GameObject.Find("RenderObject").GetComponent<UIRotateRenderObject>();
                    }

                    if (!enteringNewUserNickName.activeSelf && rotateRenderObject != null)
                    {
                        // Race levels are loaded once, after the render object exists; later
                        // frames only refresh the buttons.
                        if (!isSetupLevelRace)
                        {
                            isSetupLevelRace = true;
                            numberSelectRace = gameManager.thisUser.GetSelectRace();
                            rotateRenderObject.enabled = true;
                            updateRenderObject.SetUp();
                            OnChangeLanguage(gameManager.thisUser.GetLanguage());
                            OnChangeUnitRace(gameManager.thisUser.GetSelectRace());
                        }
                        else
                        {
                            UpdateButtons();
                        }

                        if (isRandomDummy)
                        {
                            if (timerNextUnitType <= 0)
                            {
                                SetNumberDummy(curNumberDummyType + 1);
                                timerNextUnitType = timerNextUnitTypeStart;
                                // This return skips the rest of the frame after switching, so the
                                // timer restarts at a full 5 seconds.
                                return;
                            }
                            timerNextUnitType -= Time.deltaTime;
                        }
                    }
                }
            }
        }

        private float timerNextUnitType = 5;
        private float timerNextUnitTypeStart = 5;

        /// <summary>
        /// Получить уровень манекена
        /// </summary>
        public int GetLevelDummy(int numberRace, int numberUnitType)
        {
            return levelUnitRaces[numberRace].GetLevelCurrentUnit(numberUnitType).currentLevel;
        }

        /// <summary>
        /// Добавить бонусы манекену
        /// </summary>
        public void AddBonusesStats()
        {
            var unitDummy = rotateRenderObject.unitDummy;
            unitDummy.bonusStats.Clear();
            // Уровни юнита который отображается сейчас.
            int[] numberAbilitys = levelUnitRaces[unitDummy.numberUnitRace].GetLevelCurrentUnit(unitDummy.numberUnitType).GetNumbersAbility();
            int countAbilitys = numberAbilitys.Length;
            for (int i = 0; i < countAbilitys; i++)
            {
                var numberAbility = numberAbilitys[i];
                if (numberAbility != 0)
                {
                    unitDummy.bonusStats.Add(GetUserBonus(unitDummy.numberUnitRace, unitDummy.numberUnitType, numberAbility, true));
                }
            }
            // Any bonus refresh restarts the 5 second interval before the random dummy switches.
            timerNextUnitType = timerNextUnitTypeStart;
        }

        /// <summary>
        /// Обновить кнопки
        /// </summary>
        private void UpdateButtons()
        {
            int countRaces = buttonsRace.Count;
            for (int i = 0; i < countRaces; i++)
            {
                // Текущие уровни рас
                User_LevelUnitRace _levelUnitRace = levelUnitRaces[i];
                // Уровень базы текущей расы
                User_LevelUnitType _levelUnitTypeBase = _levelUnitRace.GetBaseLevel();
                // Опыт прокачки юнита
                int curLevelExperience = _levelUnitTypeBase.GetExperience();
                // Текущий уровень
                int curLevel = _levelUnitTypeBase.currentLevel;
                // Level 10 is the cap, so it is looked up as 9 to reuse the last defined threshold
                // and keep a full bar at the top level.
                if (curLevel == 10)
                {
                    curLevel = 9;
                }
                // Уровень для следующего шага
                int requiredToNextLevel = _levelUnitTypeBase.GetRequiredToNextLevelelBase(curLevel);
                buttonsRace[i].experienceCountText.text = $"{curLevelExperience.ToString()}/{requiredToNextLevel.ToString()} (Lvl: {levelUnitRaces[i].GetBaseLevel().currentLevel})";
                // This reduces to experience divided by required; for example 30/120 gives a fill
                // of 0.25.
                buttonsRace[i].experienceProgressBar.fillAmount = 1 / (0.01f * requiredToNextLevel / (0.01f * curLevelExperience));
                accessBaseAbility = _levelUnitTypeBase.accessAbility;
                buttonsRace[i].ActiveIconLevelUp(accessBaseAbility);
                if (i == numberSelectRace)
                {
                    curLevelBase = _levelUnitTypeBase;
                    if (isRandomDummy && accessBaseAbility)
                    {
                        SetAbilityLearning(true, false);
                    }
                    else if (isRandomDummy && !accessBaseAbility)
                    {
                        SetAbilityLearning(false, false);
                    }
                }

                // Кол-во юнитов текущей расы
                int countUnitRace = buttonsUnit.Count;
                if (i == rotateRenderObject.unitDummy.numberUnitRace)
                {
                    for (int j = 0; j < countUnitRace; j++)
                    {
                        // Уровни юнитов текущей расы
                        var _levelUnitType = _levelUnitRace.GetLevelCurrentUnit(j);
                        // Опыт прокачки юнита
                        curLevelExperience = _levelUnitType.GetExperience();
                        // Текущий уровень
                        curLevel = _levelUnitType.currentLevel;
                        // The same level 10 cap rule as for the race base, applied to each unit
                        // type.
                        if (curLevel == 10)
                        {
                            curLevel = 9;
                        }
                        // Уровень для следующего шага
                        requiredToNextLevel = _levelUnitType.GetRequiredToNextLevelelUnit(curLevel);
                        buttonsUnit[j].experienceCountText.text = $"{curLevelExperience.ToString()}/{requiredToNextLevel.ToString()} (Lvl: {levelUnitRaces[i].GetLevelCurrentUnit(j).currentLevel})";
                        buttonsUnit[j].experienceProgressBar.fillAmount = 1 / (0.01f * requiredToNextLevel / (0.01f * curLevelExperience));
                        accessAbility = _levelUnitType.accessAbility;
                        buttonsUnit[j].ActiveIconLevelUp(accessAbility);

                        // Если не случайный юнит и рассматривается прокачка уровня юнита
                        if (i == numberSelectRace && j == curNumberDummyType && !isRandomDummy)
                        {
                            curLevelUnit = _levelUnitType;
                            // Показать прокачку для юнита
                            if (accessAbility)
                            {
                                SetAbilityLearning(true, true);
                            }
                            // Скрыть прокачку
                            else
                            {
                                SetAbilityLearning(false, true);
                            }
                        }
                        // Проверка юнитов
                        else if (isRandomDummy && abilityLearningPanel.activeSelf && !accessBaseAbility)
                        {
                            SetAbilityLearning(false, true);
                        }
                    }
                }
            }
            // Кол-во провианта
            supplyCountText.text = gameManager.thisUser.GetSupply().ToString();
            // With zero supply the inactive start button replaces the active one, so a match
            // cannot be started.
            if (gameManager.thisUser.GetSupply() == 0)
            {
                palyButtons[0].SetActive(false);
                palyButtons[1].SetActive(true);
            }
            else
            {
                palyButtons[0].SetActive(true);
                palyButtons[1].SetActive(false);
            }
        }

        /// <summary>
        /// Вывод панели для прокачки сиг. способности
        /// </summary>
        private void SetAbilityLearning(bool isActive, bool isUnit)
        {
            isLearningAbilityUnit = false;
            abilityLearningPanel.SetActive(isActive);
            // The element at index 6 of buttonsUI shares screen space with the upgrade panel and
            // is shown only while the panel is hidden.
            buttonsUI[6].SetActive(!isActive);
            if (abilityLearningPanel.activeSelf)
            {
                int numberAbilitys = 0;
                string[] names = new string[] { "", "" };
                int[] indexs = new int[2];
                // Прокачка юнита
                if (isUnit)
                {
                    isLearningAbilityUnit = true;
                    var _unitDummy = rotateRenderObject.unitDummy;
                    // The next ability to learn is the one at exploredAbilityCount, so that count
                    // must stay below the ability list length until accessAbility turns false.
                    Abilities _ability = _unitDummy.unitRaces[numberSelectRace].unitTypes[curNumberDummyType].abilities[curLevelUnit.exploredAbilityCount];
                    numberAbilitys = _unitDummy.unitRaces[numberSelectRace].unitTypes[curNumberDummyType].abilities[curLevelUnit.exploredAbilityCount].bonusStats.Count;
                    names[0] = _ability.bonusStats[0].GetAbilityName(language);
                    indexs[0] = _ability.bonusStats[0].indexAbility;
                    // A level offers one or two choices; the second label and index are filled
                    // only when there are exactly two.
                    if (numberAbilitys == 2)
                    {
                        names[1] = _ability.bonusStats[1].GetAbilityName(language);
                        indexs[1] = _ability.bonusStats[1].indexAbility;
                    }
                }
                // Прокачка базы
                else
                {
                    Abilities _ability = basesRace[numberSelectRace].abilities[curLevelBase.exploredAbilityCount];
                    numberAbilitys = basesRace[numberSelectRace].abilities[curLevelBase.exploredAbilityCount].bonusStats.Count;
                    names[0] = _ability.bonusStats[0].GetAbilityName(language);
                    indexs[0] = _ability.bonusStats[0].indexAbility;
                    if (numberAbilitys == 2)
                    {
                        names[1] = _ability.bonusStats[1].GetAbilityName(language);
                        indexs[1] = _ability.bonusStats[1].indexAbility;
                    }
                }

                abilityLearningName[0].text = names[0];
                currentNumberAbility[0] = indexs[0];
                if (numberAbilitys == 2)
                {
                    // The second choice is shown or hidden through its parent object, so a
                    // single-option level shows one button.
                    abilityLearningName[1].transform.parent.gameObject.SetActive(true);
                    abilityLearningName[1].text = names[1];
                    currentNumberAbility[1] = indexs[1];
                }
                else
                {
                    abilityLearningName[1].transform.parent.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Нажатие на клавишу улучшения юнита
        /// </summary>
        public void OnLearningAbility(int numberButton)
        {
            if (isLearningAbilityUnit)
            {
                curLevelUnit.AddNewAbility(currentNumberAbility[numberButton]);
                windowStats.OnCloseStatWindow();
                // If another level is still pending after learning, reselecting the same dummy
                // refreshes the panel with the next choice.
                if (curLevelUnit.accessAbility)
                {
                    OnSelectDummy(curNumberDummyType);
                }
            }
            else
            {
                curLevelBase.AddNewAbility(currentNumberAbility[numberButton]);
            }
            // This rereads all race levels from the user so that the dummy bonuses and buttons
            // reflect the new ability.
            SetupLevelRace();
        }

        /// <summary>
        /// Получить бонус характеристики
        /// </summary>
        public float GetBonusState(TypeStats typeStats, int numberRace, int numberUnit)
        {
            float bonusStat = 0;
            User_LevelUnitType _levelUnitType = levelUnitRaces[numberRace].GetLevelCurrentUnit(numberUnit);
            int countAbility = rotateRenderObject.unitDummy.unitRaces[numberRace].unitTypes[numberUnit].abilities.Count;
            for (int j = 0; j < countAbility; j++)
            {
                // Лист бонусов
                var _listBonusStat = rotateRenderObject.unitDummy.unitRaces[numberRace].unitTypes[numberUnit].abilities[j].bonusStats;
                // Уровни текущей расы
                int[] _numberAbility = _levelUnitType.GetNumbersAbility();
                int countStats = _listBonusStat.Count;
                for (int k = 0; k < countStats; k++)
                {
                    // Параметры 
                    var _unitStats = _listBonusStat[k].statBonus;
                    int countLvlAbility = _numberAbility.Length;
                    for (int l = 0; l < countLvlAbility; l++)
                    {
                        int _numberLevlAbility = _numberAbility[l];
                        // Если уровень равен
                        if (_listBonusStat[k].indexAbility == _numberLevlAbility)
                        {
                            // Если бонус совпадает
                            if (_unitStats.GetTypeStat() == typeStats)
                            {
                                // A sum: several learned abilities of the same stat type all
                                // apply, as the unit in battle gets each of them.
                                bonusStat += _unitStats.GetCountStat();
                            }
                        }
                    }
                }
            }
            return bonusStat;
        }

        /// <summary>
        /// Получить бонусы юнита
        /// </summary>
        public Ability_BonusStats GetUserBonus(int unitRace, int numberUnit, int indexBonus, bool setup)
        {
            Ability_BonusStats ability_BonusStats = new Ability_BonusStats();
            // Необходимо провести выборку способностей, которые выбрал игрок до их текущего состояния
            if (setup)
            {
                // Выбор характеристик, которые доступны юниту на его текущем уровне
                UnitType _unitType = rotateRenderObject.unitDummy.unitRaces[unitRace].unitTypes[numberUnit];
                int _lengthAbility = _unitType.abilities.Count;
                // Проверка доступных способностей
                for (int i = 0; i < _lengthAbility; i++)
                {
                    // Получаем способности юнита
                    var _ability = _unitType.abilities[i];
                    int _bonusLength = _ability.bonusStats.Count;
                    // Лист бонусов
                    for (int j = 0; j < _bonusLength; j++)
                    {
                        var _bonusStat = _ability.bonusStats[j];
                        if (_bonusStat.indexAbility == indexBonus)
                        {
                            ability_BonusStats = _bonusStat;
                        }
                    }
                }
            }
            // Выбор характеристик, которые может выбрать игрок
            // На данный момент это выбор юнитов, которыми можно заниматься
            else
            {
                int _userUnitTypes = rotateRenderObject.unitDummy.unitRaces[unitRace].unitTypes.Count;
                // A unit number of -1 skips the search, so an empty Ability_BonusStats is
                // returned.
                if (numberUnit != -1)
                {
                    // Выбор юнита
                    for (int i = 0; i < _userUnitTypes; i++)
                    {
                        // This search reads the bonuses already applied to the displayed dummy,
                        // not the unit type definitions, and stops at the first match.
                        Unit _unitTypes = rotateRenderObject.unitDummy;
                        // Если юнит выбран
                        if (i == numberUnit)
                        {
                            // Лист бонусов
                            int _bonusStats = _unitTypes.bonusStats.Count;
                            for (int j = 0; j < _bonusStats; j++)
                            {
                                // Рассматриваемый бонус
                                var _bonusStat = _unitTypes.bonusStats[j];
                                if (_bonusStat.indexAbility == indexBonus)
                                {
                                    ability_BonusStats = _bonusStat;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // When nothing matches, the result is a fresh, empty Ability_BonusStats rather than
            // null.
            return ability_BonusStats;
        }

        public void OnRenameUser()
        {
            enteringNewUserNickName.SetActive(true);
            EnabledButtonsUI(false);
        }

        public void OnEnteringNickName()
        {
            gameManager.newUser = false;
            gameManager.isAuth = false;
            string getName = inputFieldNickName.text;
            gameManager.thisUser.NewUserName(getName);
            nameEditors[0].OnEndEdit(getName);
            enteringNewUserNickName.SetActive(false);
            EnabledButtonsUI(true);
        }

        private void EnabledButtonsUI(bool isEnabled)
        {
            int countButton = buttonsUI.Count;
            for (int i = 0; i < countButton; i++)
            {
                buttonsUI[i].SetActive(isEnabled);
            }
            buttonAds.SetActive(isEnabled);
        }

        /// <summary>
        /// Выставить номер манекена
        /// </summary>
        public void SetNumberDummy(int newNumberDummy)
        {
            // Unit types run from 0 to 4; going past 4 wraps to 0, so the random cycle loops
            // through all five.
            if (newNumberDummy > 4)
            {
                newNumberDummy = 0;
            }
            curNumberDummyType = newNumberDummy;
            rotateRenderObject.SetDummy(numberSelectRace, curNumberDummyType);
            AddBonusesStats();
        }

        /// <summary>
        /// Выбор расы юнита, который будет отображаться на экране
        /// </summary>
        public void OnChangeUnitRace(int numberRace)
        {
            // Race selection is ignored until the user has a name, so levels are not loaded before
            // the nickname is set.
            if (!string.IsNullOrEmpty(gameManager.thisUser.GetUserName()))
            {
                numberSelectRace = numberRace;
                gameManager.SetupSelectRace(numberSelectRace);
                SetupLevelRace();
            }
        }

        /// <summary>
        /// Выбор юнита, который будет отображаться на экране
        /// </summary>
        public void OnSelectDummy(int numberDummyType)
        {
            // Picking a unit stops the random cycle; nothing here turns it back on.
            isRandomDummy = false;
            SetNumberDummy(numberDummyType);
        }

        /// <summary>
        /// Показать рекламу - провиант
        /// </summary>
        public void OnShowAds(string nameVideo)
        {
            gameManager.sceneManager.StartAds(nameVideo);
            buttonAds.SetActive(false);
        }

        /// <summary>
        /// Окно выхода из игры
        /// </summary>
        public void OnExitWindow(bool isActive)
        {
            exitGameWindow.SetActive(isActive);
        }

        /// <summary>
        /// Окно выхода из аккаунта
        /// </summary>
        public void OnLogoutWindow(bool isActive)
        {
            logoutWindow.SetActive(isActive);
        }

        /// <summary>
        /// Открыть настройки
        /// </summary>
        public void OnOpenSettingWindow()
        {
            settingsWindow.SetActive(true);
            InstallSetting(true);
            // The camera scroll setting stays hidden in this window, although its value is still
            // saved.
            cameraScroll.gameObject.SetActive(false);
        }

        /// <summary>
        /// Сохранить настройки
        /// </summary>
        public void ChangeSettings()
        {
            float valueGraphics = graphicsSetting.valueSetting;
            // The slider runs from 0 to 1 and is stored as an integer from 0 to 5; for example,
            // 0.6 becomes 3, and the cast truncates 0.5 to 2.
            gameManager.thisUser.SetGraphicsValue((int)(valueGraphics * 5));

            gameManager.thisUser.SetVolumeGameValue(volumeGameSetting.valueSetting);

            Vector2 axisCamera = new Vector2();
            axisCamera.x = cameraSensitivityAxisX.valueSetting; axisCamera.y = cameraSensitivityAxisY.valueSetting;
            gameManager.thisUser.SetCameraSensitivity(axisCamera);

            gameManager.thisUser.SetCameraScroll(cameraScroll.valueSetting);

            settingsWindow.SetActive(false);
        }

        // Установка настроек
        public void InstallSetting(bool openWindow)
        {
            float curGraphicsValue = gameManager.thisUser.GetGraphicsValue();
            // This is the inverse of the scaling by 5 in ChangeSettings, so a stored 3 puts the
            // slider at 0.6.
            graphicsSetting.SetValueSetting(curGraphicsValue / 5);
            volumeGameSetting.SetValueSetting(gameManager.thisUser.GetVolumeGameValue());
            cameraSensitivityAxisX.SetValueSetting(gameManager.thisUser.GetCameraSensitivity().x);
            cameraSensitivityAxisY.SetValueSetting(gameManager.thisUser.GetCameraSensitivity().y);
            cameraScroll.SetValueSetting(gameManager.thisUser.GetCameraScroll());
            if (!openWindow)
            {
                settingsWindow.SetActive(false);
            }
        }
    }
}
