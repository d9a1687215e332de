/*
 * Serializable record of one stat type and amount, plus per-race arrays of weapons and shells and
 * a shield flag, kept private and exposed through read-only getters.
 */
using System;
using UnityEngine;

namespace CymeRo.System
{
    [Serializable]
    public class Unit_Stats
    {
        [Tooltip("Тип характеристики")] [SerializeField] private TypeStats typeStats;
        [Tooltip("Кол-во")] [SerializeField] private float countStats;
        [Tooltip("Оружие расы")] [SerializeField] private Weapon[] weapons;
        [Tooltip("Снаряды")] [SerializeField] private GameObject[] shells;
        [Tooltip("Имеет ли щит")] [SerializeField] private bool hasShield;

        public TypeStats GetTypeStat()
        {
            return typeStats;
        }

        public float GetCountStat()
        {
            return countStats;
        }

        /// <summary>
        /// numberRace indexes the array directly, so a number outside the array throws.
        /// </summary>
        public Weapon GetWeapon(int numberRace)
        {
            return weapons[numberRace];
        }

        public GameObject GetShell(int numberRace)
        {
            return shells[numberRace];
        }

        public bool GetHasShield()
        {
            return hasShield;
        }
    }
}
