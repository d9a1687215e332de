using System;
using CymeRo.System;
using UnityEngine;

namespace CymeRo.Ability
{
    /// <summary>
    /// Выбор способности: индекс, бонус характеристики и имена (0 - анг., 1 - рус.)
    /// </summary>
    [Serializable]
    public class Ability_BonusStats
    {
        [Tooltip("Индекс способности (0 - нет)")] public int indexAbility;
        [Tooltip("Имена (0 - анг., 1 - рус.)")] public string[] namesAbility;
        [Tooltip("Бонус характеристики")] public Unit_Stats statBonus;

        public string GetAbilityName(int language) { return namesAbility[language]; }
    }
}
