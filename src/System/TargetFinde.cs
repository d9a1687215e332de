/*
 * Tracks the units inside a trigger zone, split by team: Unity's trigger messages add an entering
 * unit to enemyTarget or allyTarget and remove a leaving one from both lists. Nothing is added
 * while unit is still null, so the owner must assign it before arrivals count. CheckEnemyTarget
 * drops dead or destroyed enemies. Only when the unit's AITarget has no living unit target does it
 * pass the nearest listed enemy's transform to FixedTarget. CheckAllyTarget only drops dead or
 * destroyed allies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Зона поиска целей юнита (триггер): враги и союзники рядом
    /// </summary>
    [AddComponentMenu("IPO N7 and guild Zalreria/System/Target Finde")]
    public class TargetFinde : MonoBehaviour
    {
        [HideInInspector] public Unit unit;
        [Tooltip("Зона поиска")] public SphereCollider targetFindeZone;
        public List<Unit> enemyTarget = new List<Unit>();
        public List<Unit> allyTarget = new List<Unit>();

        void OnTriggerEnter(Collider other)
        {
            Unit otherUnit = other.GetComponent<Unit>();
            // Зона еще не установлена (здание до StartUnit) или чужой коллайдер без юнита
            if (unit == null || otherUnit == null || otherUnit == unit) return;
            if (otherUnit.numberTeam != unit.numberTeam) enemyTarget.Add(otherUnit);
            else allyTarget.Add(otherUnit);
        }

        void OnTriggerExit(Collider other)
        {
            Unit otherUnit = other.GetComponent<Unit>();
            enemyTarget.Remove(otherUnit);
            allyTarget.Remove(otherUnit);
        }

        /// <summary>
        /// Убрать мертвых врагов; без живой цели-юнита взять ближайшего врага
        /// </summary>
        public void CheckEnemyTarget()
        {
            enemyTarget.RemoveAll(enemy => enemy == null || enemy.health <= 0);
            AITarget aITarget = unit.aITarget;
            // The current target is kept while it is a unit with health above 0; any other target
            // type, or a gone or dead unit, leads to the nearest-enemy search below.
            if (aITarget.typeTarget == AITarget.TypeTarget.unit && aITarget.target != null && aITarget.target.health > 0) return;

            Unit nearest = null;
            float minDistance = float.MaxValue;
            foreach (Unit enemy in enemyTarget)
            {
                float distance = Vector3.Distance(transform.position, enemy.transform.position);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearest = enemy;
                }
            }
            if (nearest != null) aITarget.FixedTarget(nearest.transform);
        }

        /// <summary>
        /// Убрать мертвых союзников
        /// </summary>
        public void CheckAllyTarget()
        {
            allyTarget.RemoveAll(ally => ally == null || ally.health <= 0);
        }
    }
}
