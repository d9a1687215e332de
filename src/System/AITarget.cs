using System;
using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Цель юнита: идти к ней и атаковать, когда она в досягаемости
    /// </summary>
    [Serializable]
    public class AITarget
    {
        public enum TypeTarget
        {
            noTarget,
            unit,
            building
        }

        [HideInInspector] public Unit unit;
        [HideInInspector] public Unit target;
        [HideInInspector] public Transform targetTransform;
        [HideInInspector] public TypeTarget typeTarget;

        /// <summary>
        /// Идти к цели или атаковать ее
        /// </summary>
        public void CheckTarget()
        {
            // Манекен меню, здание, юнит без оружия, без цели или мертвый не действуют
            if (unit == null || unit.iAmBuilding || unit.curWeapon == null || target == null || unit.health <= 0) return;

            // Дистанция как в Unit.Damage: по плоскости минус 3
            Vector3 pos = unit.transform.position;
            Vector3 targetPos = targetTransform.position;
            pos.y = 0;
            targetPos.y = 0;
            float distance = (Vector3.Distance(pos, targetPos) - 3);

            if (distance > unit.distanceAttack)
            {
                unit.navMeshAgent.isStopped = false;
                unit.navMeshAgent.SetDestination(targetTransform.position);
                unit.animationController.animationBehaviour = AnimationBehaviour.walk;
            }
            else
            {
                unit.navMeshAgent.isStopped = true;
                targetPos.y = unit.transform.position.y;
                unit.transform.LookAt(targetPos);
                // Новый удар или выстрел - после остывания оружия, когда прошлый закончен
                AnimationBehaviour behaviour = unit.animationController.animationBehaviour;
                if (unit.curWeapon.cooldown <= 0 && (behaviour == AnimationBehaviour.idle || behaviour == AnimationBehaviour.walk))
                {
                    unit.animationController.animationBehaviour = unit.curWeapon.attackType == AttackType.melee ? AnimationBehaviour.attack : AnimationBehaviour.shoot;
                }
            }
        }

        /// <summary>
        /// Назначить цель
        /// </summary>
        public void FixedTarget(Transform newTarget)
        {
            targetTransform = newTarget;
            target = newTarget != null ? newTarget.GetComponent<Unit>() : null;
            if (target == null) typeTarget = TypeTarget.noTarget;
            else typeTarget = target.iAmBuilding ? TypeTarget.building : TypeTarget.unit;
        }
    }
}
