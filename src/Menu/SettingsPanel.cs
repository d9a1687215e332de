/*
 * Links a slider and a numeric text field for one setting, keeps the value in valueSetting and
 * raises OnChangeValueEvent when it changes. The slider holds the raw value, and the text shows
 * that value times factorValue, floored. An edit in either control updates the other and the
 * stored value. SetValueSetting writes a value to both controls from code, and ending a text edit
 * clamps the typed number to maxValue.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CymeRo.Menu
{
    [AddComponentMenu("IPO N7 and guild Zalreria/Menu/Settings Panel")]
    public class SettingsPanel : MonoBehaviour
    {
        [Tooltip("Ползуток")] public Slider slider;
        [Tooltip("Текст ввода/Значение")] public TMP_InputField valueText;
        [Tooltip("Максимальное значение")] public float maxValue;
        [Tooltip("Множитель значения")] public float factorValue;

        public float valueSetting { get; private set; }
        public delegate void ChangeValue(float changeValue);
        public event ChangeValue OnChangeValueEvent;

        void OnChangeValueSetting(float changeValue)
        {
            valueSetting = changeValue;
            if (OnChangeValueEvent != null)
                OnChangeValueEvent(valueSetting);
        }

        void Awake()
        {
            valueText.onEndEdit.AddListener(CheckMaxValue);
            // Moving the slider rewrites the text, which also fires the text listener with the
            // same value scaled back by factorValue.
            slider.onValueChanged.AddListener((float sliderValue) => {
                ChangeValueText(slider.value);
                OnChangeValueSetting(slider.value);
            });
            valueText.onValueChanged.AddListener((string inputText) => {
                float parsedValue;
                // Text that does not parse, such as an empty field, leaves the slider and the
                // stored value unchanged.
                if (!float.TryParse(valueText.text, out parsedValue))
                    return;
                // Typed text is divided by factorValue, so 37 becomes 0.37 with a factor of 100.
                ChangeValueSlider(parsedValue / factorValue);
                OnChangeValueSetting(slider.value);
            });
        }

        public void SetValueSetting(float newValue)
        {
            OnChangeValueSetting(newValue);
            ChangeValueText(newValue);
            ChangeValueSlider(newValue);
        }

        void ChangeValueText(float newValue)
        {
            if (newValue != 0)
            {
                // For example, a value of 0.375 with a factor of 100 shows as 37.
                valueText.text = Mathf.FloorToInt(factorValue * newValue).ToString();
            }
            else
            {
                valueText.text = 0.ToString();
            }
        }

        void ChangeValueSlider(float newValue)
        {
            if (newValue != 0)
                slider.value = newValue;
            else 
                slider.value = 0;
        }

        void CheckMaxValue(string curValue)
        {
            float intValue;
            if (!float.TryParse(curValue, out intValue))
                return;
            
            // The clamp applies to the typed, scaled number. With a maxValue of 100 and a factor
            // of 100, an entry of 150 becomes 100, and the text listener then sets the slider to
            // 1.
            if(intValue > maxValue) {
                intValue = maxValue;
            }
            ChangeValueText(intValue / factorValue);
        }
    }
}
