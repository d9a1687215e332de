using UnityEngine;

namespace CymeRo
{
    public enum MenuState
    {
        Authorization,
        MainMenu,
        GameMenu
    }

    /// <summary>
    /// Состояния меню: состояние показывает свое меню (префаб под канвасом) и убирает прошлое
    /// </summary>
    [AddComponentMenu("CymeRo/Menu State Machine")]
    public class MenuStateMachine : MonoBehaviour
    {
        [Tooltip("Префабы меню по состояниям")] public GameObject[] menuPrefabs;
        [Tooltip("Канвас")] public Transform canvasTransform;
        public MenuState _state { get; private set; }
        private GameObject curMenu;

        public void SetState(MenuState newState)
        {
            _state = newState;
            // Прошлое меню убирается, новое создается из префаба под канвасом ("<имя>(Clone)")
            if (curMenu)
            {
                curMenu.SetActive(false);
                Destroy(curMenu);
            }
            curMenu = Instantiate(menuPrefabs[(int)newState], canvasTransform);
        }
    }
}
