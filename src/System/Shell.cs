using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Снаряд: летит к точке цели и наносит урон стрелка при попадании
    /// </summary>
    [AddComponentMenu("IPO N7 and guild Zalreria/System/Shell")]
    public class Shell : MonoBehaviour
    {
        [Tooltip("Скорость")] public float speed = 20;
        [HideInInspector] public Unit unit;
        [HideInInspector] public Unit target;

        Vector3 targetPosition;
        bool isFly;

        /// <summary>
        /// Пустить снаряд (корень префаба) прямо в точку
        /// </summary>
        public void StartShell(Vector3 newTargetPosition)
        {
            targetPosition = newTargetPosition;
            isFly = true;
            transform.parent.LookAt(targetPosition);
        }

        void Update()
        {
            if (!isFly) return;
            Transform shellRoot = transform.parent;
            shellRoot.position = Vector3.MoveTowards(shellRoot.position, targetPosition, speed * Time.deltaTime);
            // Попадание: урон стрелка, если он еще есть
            if (shellRoot.position == targetPosition)
            {
                isFly = false;
                if (unit != null) unit.Damage();
                Destroy(shellRoot.gameObject);
            }
        }
    }
}
