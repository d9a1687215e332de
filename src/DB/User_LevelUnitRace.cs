/*
 * Groups one race's progress: a base level entry and five unit-type entries indexed 0 to 4, each
 * tracking its own experience and learned abilities.
 */
using System;
using UnityEngine;

namespace CymeRo.DB
{
    /// <summary>
    /// Уровни расы: база и пять типов юнитов
    /// </summary>
    [Serializable]
    public class User_LevelUnitRace
    {
        [SerializeField] private User_LevelUnitType baseLevel = new User_LevelUnitType();
        [SerializeField] private User_LevelUnitType[] unitLevels =
        {
            new User_LevelUnitType(), new User_LevelUnitType(), new User_LevelUnitType(), new User_LevelUnitType(), new User_LevelUnitType()
        };

        public User_LevelUnitType GetBaseLevel() { return baseLevel; }
        public User_LevelUnitType GetLevelCurrentUnit(int numberUnitType) { return unitLevels[numberUnitType]; }

        /// <summary>
        /// Вайп: уровни базы и юнитов заново
        /// </summary>
        public void Wipe()
        {
            // Fresh entries replace the old ones, so each returns to level 1 with no experience or
            // abilities. References fetched earlier still point to the old objects.
            baseLevel = new User_LevelUnitType();
            for (int i = 0; i < unitLevels.Length; i++)
                unitLevels[i] = new User_LevelUnitType();
        }
    }
}
