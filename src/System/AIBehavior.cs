using System;
using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Поведение компьютера для одной сложности
    /// </summary>
    [Serializable]
    public class AIBehavior
    {
        [Tooltip("Бонус золота за убийство (доля награды)")] public float rewardGoldBonus;
        [Tooltip("Пауза между заказами, с")] public float orderDelay = 3;
    }
}
