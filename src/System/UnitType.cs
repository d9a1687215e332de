using System;
using System.Collections.Generic;
using CymeRo.Ability;
using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Тип юнита (или база расы): имена, скин, характеристики и способности уровней 2..10
    /// </summary>
    [Serializable]
    public class UnitType
    {
        [Tooltip("Имена (0 - анг., 1 - рус.)")] public string[] names;
        [Tooltip("Скин юнита")] public SkinnedMeshRenderer skinUnit;
        [Tooltip("Характеристики (оружие и снаряд по расе)")] public List<Unit_Stats> stats = new List<Unit_Stats>();
        [Tooltip("Способности по уровням")] public List<Abilities> abilities = new List<Abilities>();
    }
}
