using UnityEngine;

namespace IxriRen.RightClick.Utils
{
    public static class RandomUtils
    {
        /// <summary>
        /// Picks an item with a chance in proportion to its weight; a zero weight is never picked.
        /// </summary>
        public static T RandomChoose<T>(T[] items, float[] weights)
        {
            float total = 0f;
            for (int i = 0; i < weights.Length; i++)
            {
                total += weights[i];
            }

            float value = Random.Range(0f, total);
            float cumulative = 0f;
            for (int i = 0; i < items.Length; i++)
            {
                cumulative += weights[i];
                if (weights[i] > 0f && value <= cumulative)
                {
                    return items[i];
                }
            }
            return items[items.Length - 1];
        }
    }
}
