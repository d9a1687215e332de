using CymeRo.System;
using TMPro;
using UnityEngine;

namespace CymeRo.Menu
{
    /// <summary>
    /// Окно характеристик показанного юнита: уровень и изученные улучшения
    /// </summary>
    [AddComponentMenu("IPO N7 and guild Zalreria/Menu/Window Stats")]
    public class WindowStats : MonoBehaviour
    {
        [Tooltip("Главное меню")] public MainMenu mainMenu;
        [Tooltip("Окно")] public GameObject window;
        [Tooltip("Уровень")] public TMP_Text levelText;
        [Tooltip("Список улучшений")] public ImprovementList improvementList;

        private void Awake()
        {
            mainMenu.windowStats = this;
            window.SetActive(false);
        }

        /// <summary>
        /// Открыть окно: уровень манекена и бонусы его изученных способностей
        /// </summary>
        public void OnOpenStatWindow()
        {
            window.SetActive(true);
            Unit dummy = mainMenu.rotateRenderObject.unitDummy;
            levelText.text = mainMenu.GetLevelDummy(dummy.numberUnitRace, dummy.numberUnitType).ToString();
            for (int i = 0; i <= (int)TypeStats.speedMove; i++)
            {
                TypeStats typeStats = (TypeStats)i;
                float bonus = mainMenu.GetBonusState(typeStats, dummy.numberUnitRace, dummy.numberUnitType);
                if (bonus == 0) continue;
                // Dodge (1 = 1%) and price are whole numbers; the others are shown as 0.00.
                bool isInt = typeStats == TypeStats.dodge || typeStats == TypeStats.price;
                improvementList.SpawnString(mainMenu.gameManager.thisUser, (ImprovementList.DataString.TypeImprovement)i, Mathf.Abs(bonus),
                    bonus > 0 ? ImprovementList.TypeValue.adding : ImprovementList.TypeValue.deduct, isInt, false);
            }
        }

        /// <summary>
        /// Закрыть окно и очистить список
        /// </summary>
        public void OnCloseStatWindow()
        {
            improvementList.ClearList();
            window.SetActive(false);
        }
    }
}
