/*
 * Handles the main menu buttons, all routed through a GameManager that Update finds by name, so
 * that object must exist before a click. The handlers switch menu state after an optional save,
 * change the language, save or clear the user and optionally close the game, and open a
 * password-reset page before returning to authorization.
 */
using UnityEngine;
using Xsolla.Demo;

namespace CymeRo.UI
{
    /// <summary>
    /// Обработка кнопок главного меню
    /// </summary>
    [AddComponentMenu("CymeRo/UI/Main Button")]
    public class UIMainButton : MonoBehaviour
    {
        #region Поля и свойства
        [HideInInspector] public GameManager gameManager;
        public SimpleButton simpleButton;
        #endregion

        #region События
        private void Update()
        {
            if (gameManager == null)
                gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        /// <summary>
        /// nextScene is cast to MenuState, so buttons pass the enum's integer value. Going to
        /// Authorization calls SpendSupply first, and a ready non-demo user is saved before the
        /// switch.
        /// </summary>
        public void OnNextScene(int nextScene)
        {
            //сброс временых отметок покупки
            if (nextScene == (int)MenuState.Authorization)
                gameManager.thisUser.SpendSupply();

            if (gameManager.isReadyUser && !gameManager.demoUser)
                gameManager.SaveUser(false);

            gameManager.ChangeMenu((MenuState)nextScene);
        }

        public void OnChangeLanguage(int newLanguage)
        {
            gameManager.ChangeLanguage(newLanguage);
        }

        /// <summary>
        /// Сохранить пользователя на сервер и возможно закрыть игру
        /// </summary>
        public void OnSaveUser(bool exitGame)
        {
            // Demo users are cleared instead of saved.
            if (!gameManager.demoUser)
                gameManager.SaveUser(true);
            else
                gameManager.ClearDemoUser();

            if (exitGame)
            {
                simpleButton.onClick.Invoke();
                gameManager.waitingProgress.SetActive(true);
                gameManager.closeGame = true;
            }

            //возвращение иконки на парент
            if (gameManager != null)
            {
                // The indicator is parented to the GameManager and then to canvasTransform; the
                // second assignment decides where it ends up.
                gameManager.waitingProgress.transform.parent = gameManager.transform;
                gameManager.waitingProgress.transform.parent = gameManager.canvasTransform;
            }
        }

        public void OnResetPasworldWEB()
        {
            Application.OpenURL("https://xl-widget.xsolla.com/reset-password?projectId=YOUR_XSOLLA_PROJECT_ID");
            gameManager.menuStateMachine.SetState(MenuState.Authorization);
        }
        #endregion
    }
}
