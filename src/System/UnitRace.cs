using System;
using System.Collections.Generic;
using CymeRo.Ability;
using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Раса: типы юнитов, база, эффект крови и земля замка
    /// </summary>
    [Serializable]
    public class UnitRace
    {
        [Tooltip("Имена (0 - анг., 1 - рус.)")] public string[] names;
        [Tooltip("Типы юнитов")] public List<UnitType> unitTypes = new List<UnitType>();
        [Tooltip("База расы")] public UnitType baseType;
        [Tooltip("Эффект крови")] public GameObject blodEffect;
        [Tooltip("Земля замка")] public GameObject baseTerrain;
        [HideInInspector] public Unit unit;

        /// <summary>
        /// Сумма характеристики типа и бонусов
        /// </summary>
        public float GetStat(UnitType unitType, TypeStats typeStats, List<Ability_BonusStats> bonusStats)
        {
            float count = 0;
            foreach (Unit_Stats stat in unitType.stats)
            {
                if (stat.GetTypeStat() == typeStats) count += stat.GetCountStat();
            }
            // Два бонуса одной характеристики оба складываются
            foreach (Ability_BonusStats bonus in bonusStats)
            {
                if (bonus.statBonus.GetTypeStat() == typeStats) count += bonus.statBonus.GetCountStat();
            }
            return count;
        }

        /// <summary>
        /// Установить юниту характеристики, оружие и скин его типа с бонусами
        /// </summary>
        public void FixedTypeUnit(int numberUnitType, List<Ability_BonusStats> bonusStats)
        {
            UnitType unitType = unitTypes[numberUnitType];
            // Старое оружие уже уничтожается (SetupUnit)
            unit.curWeapon = null;
            unit.curShield = null;
            unit.health = GetStat(unitType, TypeStats.health, bonusStats);
            // Броня задается заново до щита: щит прибавляет к ней свою броню при установке
            unit.armor = GetStat(unitType, TypeStats.armor, bonusStats);
            unit.dodgeMelee = (int)GetStat(unitType, TypeStats.dodge, bonusStats);
            if (unit.navMeshAgent != null) unit.navMeshAgent.speed = GetStat(unitType, TypeStats.speedMove, bonusStats);

            // Оружие и снаряды записей типа и бонусов (массивы по номеру расы)
            List<Unit_Stats> stats = new List<Unit_Stats>(unitType.stats);
            foreach (Ability_BonusStats bonus in bonusStats) stats.Add(bonus.statBonus);
            foreach (Unit_Stats stat in stats)
            {
                Weapon weapon = stat.GetWeapon(unit.numberUnitRace);
                if (weapon != null)
                {
                    weapon.unit = unit;
                    weapon.SetupWeapon(unit.animationController.animator);
                }
                GameObject shell = stat.GetShell(unit.numberUnitRace);
                if (shell != null) unit.curWeapon.weaponCharacteristics.shell = shell;
            }

            // Компьютер получает свой бонус к здоровью и атаке
            float factorAI = unit.myBase != null && unit.myBase.aI ? 1 + unit.myBase.bonusAI : 1;
            unit.health *= factorAI;
            if (unit.curWeapon != null)
            {
                WeaponCharacteristics characteristics = unit.curWeapon.weaponCharacteristics;
                characteristics.attack = (characteristics.attack + GetStat(unitType, TypeStats.attack, bonusStats)) * factorAI;
                characteristics.attackSpeed += GetStat(unitType, TypeStats.speedAttack, bonusStats);
                if (unit.curWeapon.attackType == AttackType.range) unit.distanceAttack = characteristics.attackDistance;
            }
            // Награда за убийство - половина цены
            unit.myReward = Mathf.RoundToInt(GetStat(unitType, TypeStats.price, bonusStats)) / 2;
        }

        /// <summary>
        /// Установить зданию характеристики базы расы с бонусами
        /// </summary>
        public void FixedTypeBase(List<Ability_BonusStats> bonusStats)
        {
            unit.health = GetStat(baseType, TypeStats.health, bonusStats);
            unit.armor = GetStat(baseType, TypeStats.armor, bonusStats);
        }
    }
}
