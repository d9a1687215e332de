/*
 * Holds one player's persistent record as private serialized fields reached through getter and
 * setter pairs, so JsonUtility can write it while other code goes through methods. The language,
 * selected race and graphics setters store the value and then raise their event with it, so
 * subscribed menus can react; the other setters only store. Progress lives in four race entries,
 * and Wipe resets that progress, the battle counts and supply while keeping login, name and
 * settings.
 */
using System;
using UnityEngine;

namespace CymeRo.DB
{
    /// <summary>
    /// Запись игрока: имя, настройки, провиант, бои и уровни четырех рас
    /// </summary>
    [Serializable]
    public class User
    {
        [SerializeField] private string login;
        [SerializeField] private string userName;
        [SerializeField] private int language;
        [SerializeField] private int selectRace;
        [SerializeField] private int graphicsValue = 5;
        [SerializeField] private float volumeGameValue = 1;
        [SerializeField] private Vector2 cameraSensitivity = new Vector2(0.5f, 0.5f);
        [SerializeField] private float cameraScroll = 0.5f;
        /// <summary>
        /// New records start with 10 supply, and Wipe reads this initializer again, so changing it
        /// here also changes the reset value.
        /// </summary>
        [SerializeField] private int supply = 10;
        [SerializeField] private int battleCount;
        [SerializeField] private int battleWinCount;
        /// <summary>
        /// There are four entries, so valid race numbers are 0 to 3. The helper is static because a
        /// field initializer cannot call instance methods.
        /// </summary>
        [SerializeField] private User_LevelUnitRace[] levelRaces = NewLevelRaces();

        public delegate void ChangeValue(int value);
        public event ChangeValue OnChgangeLanguageEvent;
        public event ChangeValue SelectRaceEvent;
        public event ChangeValue OnChasngeGraphicsEvent;

        static User_LevelUnitRace[] NewLevelRaces()
        {
            return new User_LevelUnitRace[] { new User_LevelUnitRace(), new User_LevelUnitRace(), new User_LevelUnitRace(), new User_LevelUnitRace() };
        }

        public string GetLogin() { return login; }
        public void SetLogin(string newLogin) { login = newLogin; }
        public string GetUserName() { return userName; }
        public void NewUserName(string newName) { userName = newName; }

        public int GetLanguage() { return language; }
        public void SetLanguage(int newLanguage)
        {
            language = newLanguage;
            OnChgangeLanguageEvent?.Invoke(language);
        }

        public int GetSelectRace() { return selectRace; }
        public void SetSelectRace(int numberRace)
        {
            selectRace = numberRace;
            SelectRaceEvent?.Invoke(selectRace);
        }

        public int GetGraphicsValue() { return graphicsValue; }
        public void SetGraphicsValue(int value)
        {
            // Out-of-range values are clamped before they are stored, so 7 becomes 5 and -1
            // becomes 0, and subscribers receive the clamped value.
            graphicsValue = Mathf.Clamp(value, 0, 5);
            OnChasngeGraphicsEvent?.Invoke(graphicsValue);
        }

        public float GetVolumeGameValue() { return volumeGameValue; }
        public void SetVolumeGameValue(float value) { volumeGameValue = value; }
        public Vector2 GetCameraSensitivity() { return cameraSensitivity; }
        public void SetCameraSensitivity(Vector2 value) { cameraSensitivity = value; }
        public float GetCameraScroll() { return cameraScroll; }
        public void SetCameraScroll(float value) { cameraScroll = value; }

        public int GetSupply() { return supply; }
        /// <summary>
        /// Потратить провиант (не ниже нуля)
        /// </summary>
        public void SpendSupply()
        {
            if (supply > 0) supply--;
        }

        public int GetBattleCount() { return battleCount; }
        public int GetBattleWinCount() { return battleWinCount; }
        /// <summary>
        /// Засчитать бой и победу
        /// </summary>
        public void AddBattle(bool isVictory)
        {
            battleCount++;
            // A loss only raises battleCount, so battleWinCount can never exceed it.
            if (isVictory) battleWinCount++;
        }

        /// <summary>
        /// Returns the stored object itself, so callers that change its levels change this record.
        /// A race number outside 0 to 3 throws.
        /// </summary>
        public User_LevelUnitRace GetLevelRace(int numberRace) { return levelRaces[numberRace]; }

        /// <summary>
        /// Вайп: прогресс начинается заново, имя и настройки остаются
        /// </summary>
        public void Wipe()
        {
            // Те же объекты рас: меню держит ссылки на них
            foreach (User_LevelUnitRace levelRace in levelRaces)
                levelRace.Wipe();
            battleCount = 0;
            battleWinCount = 0;
            // A fresh User is built only to read the field default.
            supply = new User().supply;
        }
    }
}
