/*
 * Loads the saved user list at start, waits for the login component's callback and then makes one
 * user current, announcing the change through events. The main menu is created before the user is
 * set, so its subscribers receive those events. Update keeps announcing name changes made directly
 * on the user object. SaveUser writes the whole list back to a JSON file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CymeRo.DB;
using UnityEngine;
using Xsolla.Login;

namespace CymeRo
{
    [Serializable]
    public class GameSettings
    {
        [Tooltip("Версия игры (с '-')")] public string versionGame;
    }

    /// <summary>
    /// Пользователи (файл сохранения), вход, текущий пользователь и смена меню
    /// </summary>
    [AddComponentMenu("CymeRo/Game Manager")]
    public class GameManager : MonoBehaviour
    {
        public User thisUser;
        public List<User> users;
        [HideInInspector] public bool isReadyUser;
        [HideInInspector] public bool demoUser;
        [HideInInspector] public bool newUser;
        [HideInInspector] public bool isAuth;
        [HideInInspector] public bool closeGame;
        [Tooltip("Камера меню")] public GameObject cameraMenu;
        [Tooltip("Иконка ожидания")] public GameObject waitingProgress;
        [Tooltip("Канвас")] public Transform canvasTransform;
        [Tooltip("Настройки игры")] public GameSettings gameSettings;
        [Tooltip("Менеджер сцены")] public SceneManager sceneManager;
        [Tooltip("Машина состояний меню")] public MenuStateMachine menuStateMachine;

        public delegate void ChangeUserName(string newName);
        public event ChangeUserName OnChgangeUserNameEvent;
        public delegate void ChangeCurrentUser(User curUser);
        public event ChangeCurrentUser OnChgangeCurrentUserEvent;

        /// <summary>
        /// JsonUtility cannot take a bare List as the top-level value, so the list is wrapped in
        /// this class for both reading and writing.
        /// </summary>
        [Serializable]
        private class SaveFile { public List<User> users; }
        /// <summary>
        /// Points to the platform's persistent data folder, which survives between runs.
        /// </summary>
        private string savePath { get { return Path.Combine(Application.persistentDataPath, "users.json"); } }
        // Имя, о котором уже сказано событием
        private string userNameTold;

        void Start()
        {
            if (File.Exists(savePath))
                users = JsonUtility.FromJson<SaveFile>(File.ReadAllText(savePath)).users;
            // The login component reports a login string here, and the call lands in OnLogin.
            GameObject.Find("XsollaLogin").GetComponent<XsollaLogin>().onLogin.AddListener(OnLogin);
            ChangeMenu(MenuState.Authorization);
        }

        void Update()
        {
            // Сказать о новом имени (MainMenu.OnEnteringNickName меняет его у пользователя)
            if (thisUser.GetUserName() != userNameTold)
                OnChgangeUserNameEvent?.Invoke(userNameTold = thisUser.GetUserName());
            if (closeGame)
                Application.Quit();
        }

        /// <summary>
        /// Вход: пустой логин - демо-пользователь, иначе пользователь с этим логином (или новый)
        /// </summary>
        void OnLogin(string login)
        {
            // Сначала главное меню, чтобы оно подписалось на события
            ChangeMenu(MenuState.MainMenu);
            demoUser = string.IsNullOrEmpty(login);
            // Demo users are created fresh and never added to users, so they never reach the save
            // file. A real login either matches an existing entry exactly or yields null.
            User user = demoUser ? NewDemoUser() : users.Find(u => u.GetLogin() == login);
            newUser = user == null;
            isAuth = !demoUser;
            // An unknown login gets a new record with default values, added to the list so the
            // next SaveUser writes it.
            if (newUser)
            {
                user = new User();
                user.SetLogin(login);
                users.Add(user);
            }
            SetUser(user);
            isReadyUser = true;
        }

        /// <summary>
        /// Сделать пользователя текущим и сказать о нем и его имени
        /// </summary>
        void SetUser(User user)
        {
            thisUser = user;
            OnChgangeCurrentUserEvent?.Invoke(user);
            // Recording the name here stops Update from announcing the same name again on the next
            // frame.
            OnChgangeUserNameEvent?.Invoke(userNameTold = user.GetUserName());
        }

        static User NewDemoUser()
        {
            User user = new User();
            user.NewUserName("DemoUser");
            return user;
        }

        /// <summary>
        /// Сохранить всех пользователей (кроме демо) в файл
        /// </summary>
        public void SaveUser(bool sendServer)
        {
            File.WriteAllText(savePath, JsonUtility.ToJson(new SaveFile { users = users }));
        }

        public void ChangeMenu(MenuState newState)
        {
            // Returning to authorization marks no user as ready until OnLogin runs again.
            if (newState == MenuState.Authorization)
                isReadyUser = false;
            menuStateMachine.SetState(newState);
        }

        public void ChangeLanguage(int newLanguage) { thisUser.SetLanguage(newLanguage); }
        /// <summary>
        /// Replaces the current record with a fresh demo one and raises both user events.
        /// </summary>
        public void ClearDemoUser() { SetUser(NewDemoUser()); }

        /// <summary>
        /// Вайп: прогресс пользователя заново, имя и настройки остаются; сохраняется (не демо)
        /// </summary>
        public void OnWipe()
        {
            thisUser.Wipe();
            // Demo progress is only reset in memory, because the demo record is not in the saved
            // list.
            if (!demoUser)
                SaveUser(false);
        }

        public void SetupSelectRace(int numberRace) { thisUser.SetSelectRace(numberRace); }
    }
}
