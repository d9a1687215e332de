using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// Случайное значение, не повторяющее прошлое (если есть из чего выбрать)
    /// </summary>
    public class RandomNextValue
    {
        private int lastValue = -1;

        public int NextRandom(int min, int max)
        {
            int value = Random.Range(min, max);
            if (value == lastValue && max - min > 1)
                value = min + (value - min + 1) % (max - min);
            lastValue = value;
            return value;
        }
    }
}
