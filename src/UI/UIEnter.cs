namespace CymeRo.UI
{
    using global::System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using Controller;

    /// <summary>
    /// Класс отключения камеры в случаи входа в UI зону
    /// </summary>
    [AddComponentMenu("CymeRo/UI/Enter")]
    public class UIEnter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        #region Поля и свойства
        [Tooltip("Контроллер камеры")]
        public List<CameraController> cameraControllers;
        #endregion

        #region События
        /// <summary>
        /// Event: Вход курсора ввод в зону
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Every listed camera controller is told the pointer is over UI so it can ignore input
            // there.
            for (int i = 0; i < cameraControllers.Count; i++)
                cameraControllers[i].enteringUI = true;
        }

        /// <summary>
        /// Event: Выход курсора ввод в зону
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            for (int i = 0; i < cameraControllers.Count; i++)
                cameraControllers[i].enteringUI = false;
        }

        /// <summary>
        /// Clears the flag like a pointer exit, for use when the zone closes without an exit event.
        /// </summary>
        public void OnExit()
        {
            for (int i = 0; i < cameraControllers.Count; i++)
                cameraControllers[i].enteringUI = false;
        }
        #endregion
    }
}
