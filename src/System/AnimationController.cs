using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Проигрывает клип аниматора по поведению юнита (клипы названы как AnimationBehaviour)
    /// </summary>
    [AddComponentMenu("IPO N7 and guild Zalreria/System/Animation Controller")]
    public class AnimationController : MonoBehaviour
    {
        [Tooltip("Аниматор")] public Animator animator;
        [HideInInspector] public AnimationBehaviour animationBehaviour;
        [HideInInspector] public bool isDead;

        void Update()
        {
            animator.Play(animationBehaviour.ToString());
        }

        /// <summary>
        /// Событие конца клипа смерти
        /// </summary>
        void OnDead()
        {
            isDead = true;
        }
    }
}
