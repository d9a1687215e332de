/*
 * Serializable weapon stats: Unit reads attack, attackSpeed and shell, and Weapon adds armor for
 * shields.
 */
using System;
using UnityEngine;

namespace CymeRo.System
{
    [Serializable]
    public class WeaponCharacteristics
    {
        [Tooltip("Атака")] public float attack;
        [Tooltip("Скорость атаки")] public float attackSpeed;
        [Tooltip("Дистанция атаки")] public float attackDistance;
        [Tooltip("Снаряд")] public GameObject shell;
        [Tooltip("Защита")] public float armor;
    }
}
