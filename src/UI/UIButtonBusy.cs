/*
 * Redraws a button's busy state every frame from fields that other code sets. isBusy chooses the
 * colour set for the text, icon and timer. countBusy chooses between a single icon and a numeric
 * count, and timer drives the fill of the timer icon.
 */
namespace CymeRo.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

        /// <summary>
    /// Визуализация состояния кнопки
    /// Добавлеется на объект UI кнопки состояния занятости
    /// </summary>
    [AddComponentMenu("CymeRo/UI/Button Busy")]
    public class UIButtonBusy : MonoBehaviour
    {
        #region Поля и свойства
        /// <summary>
        /// At 0 the icon, count and timer are hidden; at 1 only the icon shows; at 2 or more the
        /// icon hides and the number shows, so 3 shows "3".
        /// </summary>
        [HideInInspector] public int countBusy;             //счетчик действия (юнитов)
        [Tooltip("Иконка занятости")]public Image icon;     //иконка места
        [Tooltip("Тест кол-ва очереди")]public TextMeshProUGUI text;
        [Tooltip("Цвета")] public Color busy;
        [Tooltip("Цвета")] public Color free;
        [Tooltip("Цвета")] public Color textFree;
        [Tooltip("Цвета")] public Color textBusy;

        [HideInInspector] public bool isBusy;               //объект для покупки/размещения/строительства занят? 

        [Tooltip("Иконка таймера")] public Image iconTimer;
        /// <summary>
        /// Written to iconTimer.fillAmount while countBusy is above 0; Image fill uses a 0 to 1
        /// range, so 0.5 draws half of the timer.
        /// </summary>
        [HideInInspector] public float timer;
        #endregion

        #region События
        /// <summary>
        /// Обновление
        /// </summary>
        private void Update()
        {
            // Colours are set every frame, before the visibility checks below.
            if (isBusy)
            {
                text.color = textBusy;
                icon.color = busy;
                iconTimer.color = busy;
            }
            else
            {
                text.color = textFree;
                icon.color = Color.black;
                iconTimer.color = free;
            }

            //меняется на варианты из очереди
            if (countBusy > 0)
            {
                if(countBusy == 1)
                {
                    icon.enabled = true;
                    text.enabled = false;
                }
                else if(countBusy > 1)
                {
                    icon.enabled = false;
                    text.enabled = true;
                    text.SetText(countBusy.ToString());
                }

                iconTimer.enabled = true;
                iconTimer.fillAmount = timer;
            }
            else
            {
                icon.enabled = false;
                text.enabled = false;
                iconTimer.enabled = false;
            }
        }
        #endregion
    }
}
