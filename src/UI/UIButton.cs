/*
 * Holds the texts, busy indicator and experience widgets of one button for other code to fill in.
 * Its only behaviour is ActiveIconLevelUp, which shows or hides the level-up icon by toggling that
 * icon's whole game object.
 */
namespace CymeRo.UI
{
    using TMPro;
    using UnityEngine.UI;
    using UnityEngine;

    /// <summary>
    /// Компонент визуализации кнопки
    /// Добавляется на само кнопку
    /// </summary>
    [AddComponentMenu("CymeRo/UI/Button")]
    public class UIButton : MonoBehaviour
    {
        #region Поля и свойства
        [Tooltip("Текст конпки")] public TextMeshProUGUI textButton;
        [Tooltip("Цена")] public TextMeshProUGUI textPriceGold;
        [Tooltip("Затрат пищи")] public TextMeshProUGUI textPriceFood;
        [Tooltip("Время подготовки")] public TextMeshProUGUI textPurchase;
        /// <summary>
        /// A separate component that draws this button's queue count and timer.
        /// </summary>
        [Tooltip("Занятость кнопки")] public UIButtonBusy buttonBusy;

        [Tooltip("Кол-во опыта")]public TMP_Text experienceCountText;
        [Tooltip("Прогресс полученного опыта")]public Image experienceProgressBar;
        [Tooltip("Уровень повышен")]public Image levelUpIcon;
        #endregion

        #region События
        public void ActiveIconLevelUp(bool isActive)
        {
            levelUpIcon.gameObject.SetActive(isActive);
        }
        #endregion
    }
}
