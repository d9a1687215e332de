/*
 * Keeps the name labels of one menu row in the user's current language. Start subscribes
 * ChangeLanguage to the user's language event and applies the current language at once, and
 * OnDestroy removes that subscription.
 */
using CymeRo.DB;
using TMPro;
using UnityEngine;

namespace CymeRo.Menu
{
    [AddComponentMenu("IPO N7 and guild Zalreria/Menu/Improvement String")]
    public class ImprovementString : MonoBehaviour
    {
        [HideInInspector] public User thisUser;
        [HideInInspector] public string[] namesStringCellOne;
        [HideInInspector] public string[] namesStringCellTwo;
        [Tooltip("Объекты имени")] public TMP_Text[] nameText;
        [Tooltip("Кол-во")] public TMP_Text[] countText;
        [Tooltip("Кол-во занятых ячеек")] public int busyCell;
        [Tooltip("Максимальное кол-во ячеек")] public int maxCell;
        [Tooltip("Тип данных строки")] public ImprovementList.DataString.TypeImprovement[] typeDataString;

        void Start()
        {
            thisUser.OnChgangeLanguageEvent += ChangeLanguage;
            ChangeLanguage(thisUser.GetLanguage());
        }

        void OnDestroy()
        {
            thisUser.OnChgangeLanguageEvent -= ChangeLanguage;
        }

        public void ChangeLanguage(int numberLanguage)
        {
            // The language number indexes the name arrays, so each array needs an entry for every
            // language number. The second label is written only when busyCell is 2.
            nameText[0].text = namesStringCellOne[numberLanguage];
            if (busyCell == 2)
            {
                nameText[1].text = namesStringCellTwo[numberLanguage];
            }
        }
    }
}
