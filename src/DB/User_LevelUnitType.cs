using System;
using UnityEngine;

namespace CymeRo.DB
{
    /// <summary>
    /// Опыт и уровень базы или типа юнита (уровни 1..10, способность за каждый уровень после первого)
    /// </summary>
    [Serializable]
    public class User_LevelUnitType
    {
        // Опыт до следующего уровня, по номеру текущего уровня (1..9)
        private static readonly int[] requiredBase = { 0, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500, 5500 };
        private static readonly int[] requiredUnit = { 0, 100, 200, 350, 500, 700, 900, 1150, 1400, 1700 };
        public const int maxLevel = 10;

        public int currentLevel = 1;
        [SerializeField] private int experience;
        public int exploredAbilityCount;
        [SerializeField] private int[] numbersAbility = new int[maxLevel - 1];

        /// <summary>
        /// Уровню положена способность, которая еще не изучена
        /// </summary>
        public bool accessAbility { get { return exploredAbilityCount < currentLevel - 1; } }

        public int GetExperience() { return experience; }
        public int GetRequiredToNextLevelelBase(int level) { return requiredBase[level]; }
        public int GetRequiredToNextLevelelUnit(int level) { return requiredUnit[level]; }

        /// <summary>
        /// Добавить опыт, повышая уровень по порогам базы или юнита
        /// </summary>
        public void AddExperienceUnit(int count, bool isUnit)
        {
            experience += count;
            int[] required = isUnit ? requiredUnit : requiredBase;
            while (currentLevel < maxLevel && experience >= required[currentLevel])
            {
                experience -= required[currentLevel];
                currentLevel++;
            }
            if (currentLevel == maxLevel)
                experience = Mathf.Min(experience, required[maxLevel - 1]);
        }

        /// <summary>
        /// Изучить способность (индекс выбора уровня)
        /// </summary>
        public void AddNewAbility(int indexAbility)
        {
            numbersAbility[exploredAbilityCount] = indexAbility;
            exploredAbilityCount++;
        }

        /// <summary>
        /// Индексы изученных способностей, 0 - нет
        /// </summary>
        public int[] GetNumbersAbility() { return numbersAbility; }
    }
}
