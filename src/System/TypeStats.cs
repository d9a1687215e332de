/*
 * Shared enumerations: the stat a bonus changes, weapon and attack kinds, AI difficulty and
 * animation states.
 */
namespace CymeRo.System
{
    /// <summary>
    /// Характеристики, которые меняет бонус (тот же порядок, что у ImprovementList.DataString.TypeImprovement)
    /// </summary>
    public enum TypeStats
    {
        /// <summary>
        /// Members take their positions as numbers, attack 0 through speedMove 7, which is the
        /// order the note above ties to TypeImprovement.
        /// </summary>
        attack,
        armor,
        health,
        dodge,
        price,
        preparation,
        speedAttack,
        speedMove
    }

    public enum WeaponType
    {
        sword,
        spear,
        bow,
        shield
    }

    public enum AttackType
    {
        melee,
        range
    }

    public enum AIComplexity
    {
        easy,
        normal,
        hard
    }

    public enum AnimationBehaviour
    {
        idle,
        walk,
        attack,
        shoot,
        dead
    }
}
