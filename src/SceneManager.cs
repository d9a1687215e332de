/*
 * Runs one battle at a time between the bases in the scene. FixedUpdate polls for the spawned game
 * menu. Once its UIManager is found and no ad is playing, it calls StartGame, which picks a
 * skybox, resets the cameras, replaces each base with a fresh prefab copy, picks the player's base
 * at random and sets AI difficulty from the user's history and the ad reward. EndGame turns the
 * experience the player base gathered into scaled rewards, and EndGameUnits stops every unit.
 * ClearScene kills the remaining units and clears startGame, which lets the polling start another
 * battle while the menu's UIManager is still alive.
 */
using CymeRo.Controller;
using CymeRo.DB;
using CymeRo.System;
using CymeRo.UI;
using FIMSpace.FOptimizing;
using System.Collections.Generic;
using UnityEngine;
using Xsolla.Login;
using UnityEngine.Advertisements;
using Xsolla.Demo;
using AmbientSounds;

namespace CymeRo
{
    /// <summary>
    /// Управляет загрузкой юнитов баз и расстановкой игрока
    /// </summary>
    [AddComponentMenu("CymeRo/Scene Manager")]
    public class SceneManager : MonoBehaviour, IUnityAdsListener
    {
        #region Поля и свойства
        //объекты не входящие в сцену CymeRo
        XsollaLogin xsollaLogin;
        /// <summary>
        /// Found by name in FixedUpdate and, like xsollaLogin, hidden while the menu state machine
        /// is in GameMenu and shown in every other state.
        /// </summary>
        GameObject demoController;

        /// <summary>
        /// StartGame indexes this by playerNumber, which ranges over bases, so it needs at least as
        /// many cameras as bases; ClearScene deactivates only entries 0 and 1.
        /// </summary>
        [Tooltip("Камеры баз")]public GameObject[] cameraObjects;
        /// <summary>
        /// Filled in Awake and restored in StartGame, so every battle begins from the cameras'
        /// scene poses.
        /// </summary>
        Vector3[] cameraStartPos;
        Quaternion[] cameraStartRot;
        /// <summary>
        /// Chosen in StartGame by RandomPlayerNumber and used as an index into both bases and
        /// cameraObjects; EndGame reads it to find the player's base.
        /// </summary>
        [Tooltip("Номер игрока")]public int playerNumber;

        [Tooltip("Префаб базы")]public GameObject baseObject;
        /// <summary>
        /// Scene placeholders that StartGame replaces with prefab instances; entries 0 and 1 are
        /// paired as enemies, so the list needs at least two bases.
        /// </summary>
        [Tooltip("Список баз")]public List<Base> bases;

        /// <summary>
        /// Set by StartGame and cleared by ClearScene; while it is false, FixedUpdate keeps trying
        /// to start a battle.
        /// </summary>
        [HideInInspector]public bool startGame;//запустилась игра
        /// <summary>
        /// Copied from bases.Count in StartGame; ClearScene and EndGameUnits loop up to it, so
        /// before the first battle they touch no base.
        /// </summary>
        int baseCount;

        [Tooltip("Стартовое золото")]public int startGold;

        [HideInInspector]public bool endGame;
        [Tooltip("Множитель вознагрождения за победу")][SerializeField]
        private float factorWin;
        [Tooltip("Множитель вознагрождения за проигрыш")][SerializeField]
        private float factorDef;
        [Tooltip("Множитель вознагрождения за просмотр рекламы")][SerializeField]
        private float factorRewAds;

        /// <summary>
        /// True only after the RewardedVideo placement finished; it makes every AI base easy and
        /// multiplies rewards by factorRewAds until ClearScene resets it.
        /// </summary>
        public bool rewardAds { get; private set; }

        [Space]
        [Header("Менеджеры")]
        [Tooltip("Цвет освещения")] public Color[] colorsLight;
        [Tooltip("Материалы неба")] public Material[] skyboxMaterials;
        [Tooltip("Источник глобального сыета")] public Light directionLight;
        [Tooltip("Менеджер облаков")] public CloudSpawner cloudSpawner;
        [Tooltip("Меннеджер оптимизации")]public OptimizersManager optimizersManager;
        [Tooltip("Игровой менеджер")]public GameManager gameManager;
        [Tooltip("Менеджер атмосферного звука (ищется сам)")] public AmbienceManager ambienceManager;
        [Tooltip("Менеджер теней")] public NGSS_Directional directionalShadow;
        [Tooltip("Глобальное освещение")] public Light directionalLight;


        /// <summary>
        /// Taken from the GameMenu(Clone) object in FixedUpdate; StartGame and EndGame call into
        /// it, so they require it to be set.
        /// </summary>
        UIManager uIManager;
        /// <summary>
        /// True from StartAds until OnUnityAdsDidFinish; it blocks a second Show call and holds
        /// StartGame back.
        /// </summary>
        bool showAds;
        int selectRace;
        #endregion

        #region События
        /// <summary>
        /// Перед первым кадром
        /// </summary>
        private void Awake()
        {
            // The arrays are sized to cameraObjects so that entry i always holds the pose of
            // camera i.
            int count = cameraObjects.Length;
            cameraStartPos = new Vector3[count];
            cameraStartRot = new Quaternion[count];
            for (int i = 0; i < count; i++)
            {
                cameraStartPos[i] = cameraObjects[i].transform.position;
                cameraStartRot[i] = cameraObjects[i].transform.rotation;
            }
        }

        /// <summary>
        /// До первого кадра
        /// </summary>
        private void Start()
        {
            gameManager.thisUser.SelectRaceEvent += SetupSelectRace;

            gameManager.thisUser.OnChasngeGraphicsEvent += ChangeGraphicsSetting;
            // Applies the current value at once instead of waiting for the change event.
            ChangeGraphicsSetting(gameManager.thisUser.GetGraphicsValue());
            SetupAds();
        }

        /// <summary>
        /// Выбрать и установить рассу
        /// </summary>
        /// <param name="numberRace"></param>
        private void SetupSelectRace(int numberRace)
        {
            selectRace = numberRace;
        }

        /// <summary>
        /// Установить систему рекламы
        /// </summary>
        public void SetupAds()
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
            // Registers this component so that the Unity Ads callbacks below are delivered to it.
            Advertisement.AddListener(this);
        }

        /// <summary>
        /// Начать показ рекламы за доп награду
        /// </summary>
        public void StartAds(string nameVideo)
        {
            // Ignores requests while an ad is already showing.
            if (!showAds)
            {
                showAds = true;
                Advertisement.Show(nameVideo);
            }
        }

        /// <summary>
        /// Event: UnityAds Ready
        /// </summary>
        public void OnUnityAdsReady(string placementId) { }

        /// <summary>
        /// Event: UnityAds Start
        /// </summary>
        public void OnUnityAdsDidStart(string placementId) { }

        /// <summary>
        /// Event: UnityAds Error
        /// </summary>
        public void OnUnityAdsDidError(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Event: UnityAds Finish
        /// </summary>
        public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
        {
            // Define conditional logic for each ad completion status:
            if (placementId == "RewardedVideo" && showResult == ShowResult.Finished)
            {
                // Reward the user for watching the ad to completion.
                rewardAds = true;
            }
            // Cleared for every placement and result, so a finished, skipped or failed show all
            // let StartGame proceed.
            showAds = false;
        }

        /// <summary>
        /// Обновление
        /// </summary>
        private void FixedUpdate()
        {
            //получение ссылки
            if (GameObject.Find("GameMenu(Clone)") && uIManager == null)
            {
                // GameMenu(Clone) is the name Unity gives an instantiated copy of a GameMenu
                // prefab. Because of the else-if, StartGame runs on a later fixed step, not the
                // step that finds the menu.
                uIManager = GameObject.Find("GameMenu(Clone)").GetComponent<UIManager>();
            }
            else if (uIManager != null && !startGame && !showAds)
            {
                StartGame();
            }

            // Looked up by name each fixed step until found.
            if (xsollaLogin == null && GameObject.Find("XsollaLogin"))
                xsollaLogin = GameObject.Find("XsollaLogin").GetComponent<XsollaLogin>();
            if (xsollaLogin != null)
            {
                if (gameManager.menuStateMachine._state == MenuState.GameMenu)
                    xsollaLogin.gameObject.SetActive(false);
                else
                    xsollaLogin.gameObject.SetActive(true);
            }


            if (demoController == null && GameObject.Find("DemoController"))
                demoController = GameObject.Find("DemoController");
            if (demoController != null)
            {
                if (gameManager.menuStateMachine._state == MenuState.GameMenu)
                    demoController.SetActive(false);
                else
                    demoController.SetActive(true);

            }
        }

        /// <summary>
        /// Начать бой
        /// </summary>
        private void StartGame()
        {
            //выбррать игровой скепб
            int factor = 0;
            // Random.Range(0, 101) returns an integer from 0 to 100, so 51 of 101 values choose
            // entry 1; skyboxMaterials and colorsLight need at least two entries.
            if (Random.Range(0, 101) <= 50) factor = 1;
            RenderSettings.skybox = skyboxMaterials[factor];
            directionalLight.color = colorsLight[factor];
            //это для второго скайбокса, чтобы все равно было светло
            if (factor == 0)
                directionalLight.intensity = 1f;
            else
                directionalLight.intensity = 0.5f;


            //  начлодожение камер
            for (int i = 0, count = cameraObjects.Length; i < count; i++)
            {
                cameraObjects[i].transform.position = cameraStartPos[i];
                cameraObjects[i].transform.rotation = cameraStartRot[i];
            }
            //  облака
            if(Random.Range(0,101) < 25 || gameManager.thisUser.GetGraphicsValue() <= 3)
            {
                // Clouds are off when the 0 to 100 roll is below 25 (25 of 101 values) or the
                // user's graphics value is 3 or less.
                cloudSpawner.enabled = false;
            }
            else
            {
                cloudSpawner.enabled = true;
            }

            //отключить камеру магазина
            gameManager.cameraMenu.SetActive(false);

            //акативировать базу и выбрать расу
            playerNumber = RandomPlayerNumber();
            // Set before the bases are built, so later fixed steps do not start the battle again.
            startGame = true;

            //создать баз, которых нет
            baseCount = bases.Count;
            // Each placeholder is swapped for a fresh prefab copy with the same pose, name, team
            // and terrain fields. The placeholder is destroyed and its list slot now points at the
            // copy, so all later code sees only the copy.
            for(int i = 0; i < baseCount; i++)
            {
                GameObject newBase = Instantiate(baseObject);
                newBase.transform.position = bases[i].transform.position;
                newBase.transform.rotation = bases[i].transform.rotation;
                newBase.name = bases[i].name;
                Base newBaseComponent = newBase.GetComponent<Base>();
                newBaseComponent.thisBase.numberTeam = bases[i].thisBase.numberTeam;
                newBaseComponent.thisBase.baseTerrain = bases[i].thisBase.baseTerrain;
                newBaseComponent.thisBase.curRaceTerrain = bases[i].thisBase.curRaceTerrain;
                Destroy(bases[i].gameObject);
                bases[i] = newBaseComponent;
            }
            // Only the first two bases are paired as enemies and targets.
            bases[0].enemyBase = bases[1];
            bases[1].enemyBase = bases[0];
            //верные таргеты баз
            bases[0].thisBase.globalTarget = bases[1].transform;
            bases[1].thisBase.globalTarget = bases[0].transform;
            //старт баз
            for (int i = 0; i < baseCount; i++)
            {
                //начальное золото
                Base thisBase = bases[i];
                thisBase.gold = startGold;

                //рандомизация расы
                thisBase.thisBase.randonRace = true;

                //активация баз
                thisBase.ActiveBase(true);

                //убрать прогресс опыта
                thisBase.totalExperienceBase = 0;
                // Experience is zeroed per battle, so EndGame rewards only this battle's gains.
                for(int j = 0; j < thisBase.totalExperienceUnits.Length; j++)
                {
                    thisBase.totalExperienceUnits[j] = 0;
                }

                //установить иго и колд дауны
                if (playerNumber == i)
                {
                    thisBase.aI = false;

                    thisBase.thisBase.randonRace = false;

                    // The race comes from the user at battle start and overwrites any value
                    // SetupSelectRace stored.
                    selectRace = gameManager.thisUser.GetSelectRace();
                    thisBase.thisBase.numberUnitRace = selectRace;

                    uIManager.playerBase = thisBase;
                }
                else
                {
                    thisBase.aI = true;
                    
                    //расчет бонуса AI
                    int factorMinus = Random.Range(-1, 2);
                    // Random.Range(-1, 2) yields -1, 0 or 1; 0 is turned into -1, so the hard
                    // bonus is -0.15 in two of three cases and +0.15 in one.
                    if(factorMinus == 0) factorMinus = -1;
                    //если реклама
                    if(rewardAds || gameManager.thisUser.GetBattleCount() < 3)
                    {
                        // The AI is easy when the ad reward is active or the user has played fewer
                        // than three battles.
                        thisBase.bonusAI = -0.15f;
                        thisBase.aIComplexity = AIComplexity.easy;
                    }
                    //если до этого игрок не выиграл
                    else
                    {
                        // The win ratio picks the level: 2 wins in 10 battles gives 0.2, below
                        // 0.25, so normal with -0.1; 5 in 10 gives 0.5, so hard.
                        float countWin = 0;
                        // With zero battles the ratio stays 0 instead of dividing by zero.
                        if(gameManager.thisUser.GetBattleCount() != 0)
                            countWin = (float)gameManager.thisUser.GetBattleWinCount() / (float)gameManager.thisUser.GetBattleCount();

                        if(countWin < 0.25f)
                        {
                            thisBase.bonusAI = -0.1f;
                            thisBase.aIComplexity = AIComplexity.normal;
                        }
                        else
                        {
                            thisBase.bonusAI = 0.15f * factorMinus;
                            thisBase.aIComplexity = AIComplexity.hard;
                        }

                    }
                }

                // The user and base setup run only after aI, race and bonus fields are set for
                // this base.
                thisBase.SetupUser(gameManager.thisUser);

                thisBase.SetupBase();
                thisBase.enabled = true;
                thisBase.thisBase.enabled = true;
            }

            //включить базовый менеджер
            uIManager.sceneManager = this;
            // The UI gets a reference back to this manager before it is enabled and started.
            uIManager.enabled = true;
            uIManager.StartManager();

            //активация камеры игрока и   рандом атмосфеные звуки
            cameraObjects[playerNumber].SetActive(true);
            // The optimizer now measures from the player's camera; ClearScene points it back at
            // the menu camera.
            optimizersManager.TargetCamera = cameraObjects[playerNumber].transform.GetComponent<Camera>();

            ambienceManager = cameraObjects[playerNumber].GetComponent<AmbienceManager>();
            // The field is replaced by the AmbienceManager on the player's camera, which then
            // takes the user's game volume.
            ambienceManager.m_volume = gameManager.thisUser.GetVolumeGameValue();
        }

        /// <summary>
        /// Заверщение игры
        /// </summary>
        /// <param name="isVictory">является ли победой</param>
        public void EndGame(bool isVictory)
        {
            endGame = true;

            //получение бонусного опыта
            Base PlayerBase = bases[playerNumber];
            // The level record comes from the user for the player base's race, which StartGame set
            // from the user's selection.
            User_LevelUnitRace raceLevel = gameManager.thisUser.GetLevelRace(PlayerBase.thisBase.numberUnitRace);

            float factorReward;
            if (isVictory)
                factorReward = factorWin;
            else
                factorReward = factorDef;

            if (rewardAds)
                factorReward *= factorRewAds;

            // Example: 120 base experience, factorWin 1.5 and an ad reward with factorRewAds 2
            // give floor(120 * 3) = 360.
            int totalExperienceBase = Mathf.FloorToInt(PlayerBase.totalExperienceBase * factorReward);
            raceLevel.GetBaseLevel().AddExperienceUnit(totalExperienceBase, false);

            // Exactly five unit slots are rewarded, so totalExperienceUnits needs at least five
            // entries.
            int[] totalExperienceUnit = new int[5];
            for (int i = 0; i < totalExperienceUnit.Length; i++)
            {
                totalExperienceUnit[i] = Mathf.FloorToInt(PlayerBase.totalExperienceUnits[i] * factorReward);
                raceLevel.GetLevelCurrentUnit(i).AddExperienceUnit(totalExperienceUnit[i], true);
            }

            // Shows the rewards computed above, with the ad flag.
            uIManager.VisibledReward(totalExperienceBase, totalExperienceUnit, rewardAds);
        }

        /// <summary>
        /// Очистить сцену после боя
        /// </summary>
        public void ClearScene()
        {
            //убрать бонус за рекламу
            rewardAds = false;

            startGame = false;
            endGame = false;
            // Only cameras 0 and 1 are deactivated here.
            cameraObjects[0].SetActive(false);
            cameraObjects[1].SetActive(false);

            //включить камеру магазина
            gameManager.cameraMenu.SetActive(true);
            optimizersManager.TargetCamera = gameManager.cameraMenu.transform.GetComponent<Camera>();



            //очистка баз
            for (int i = 0; i < baseCount; i++)
            {
                Base thisBase = bases[i];

                //убить юнитов и неиграбельной базы
                thisBase.aI = false;
                // Each base gets 500 health and empty queues, and is deactivated and disabled; a
                // new User detaches it from the player's account.
                thisBase.thisBase.health = 500;
                thisBase.CancelQueueBase();
                thisBase.CancelQueueUnits();

                //активация баз
                thisBase.ActiveBase(false);
                thisBase.enabled = false;
                thisBase.thisUser = new User();
            }

            //добить юнитов 1-2 фарфы (оба смотрят на другую базу)
            for (int i = 0; i < baseCount; i++)
            {
                // Each remaining unit gets negative health and a 0.1 death timer and is enabled,
                // so its own update handles the death.
                if (bases[i].unitGroup.Count > 0)
                {
                    for (int j = 0; j < bases[i].unitGroup.Count; j++)
                    {
                        bases[i].unitGroup[j].timeDead = 0.1f;
                        bases[i].unitGroup[j].health = -1;

                        //обновить компонент для апдейта
                        bases[i].unitGroup[j].enabled = true;
                    }
                }
            }

            //обьекты для завершения и старта
            bases[0].enabled = true;
            // The first two bases were disabled in the loop above; they end up enabled here.
            bases[1].enabled = true;
        }

        /// <summary>
        /// Окончание игры у юнитов
        /// </summary>
        public void EndGameUnits()
        {
            // Stops every unit of every base up to baseCount.
            for (int i = 0; i < baseCount; i++)
            {
                for (int j = 0; j < bases[i].unitGroup.Count; j++)
                {
                    bases[i].unitGroup[j].Stop();
                }
            }
        }

        /// <summary>
        /// Получить рандомное значание для включения свободной базы
        /// </summary>
        /// <returns></returns>
        public int RandomPlayerNumber()
        {
            // The integer Random.Range excludes its upper bound, so two bases give 0 or 1.
            return Random.Range(0, bases.Count);
        }

        /// <summary>
        /// Установить графические насройки НовиСкайбоксов
        /// </summary>
        /// <param name="value"></param>
        void ChangeGraphicsSetting(int value)
        {
            // Turns off shadows on directionalLight and disables the shadow component.
            directionalLight.shadows = LightShadows.None;
            directionalShadow.enabled = false;
        }
        #endregion
    }
}
