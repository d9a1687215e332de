using System;
using System.Collections.Generic;

namespace CymeRo.Ability
{
    /// <summary>
    /// Способности одного уровня: один или два выбора
    /// </summary>
    [Serializable]
    public class Abilities
    {
        public List<Ability_BonusStats> bonusStats = new List<Ability_BonusStats>();
    }
}
