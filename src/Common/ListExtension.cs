/*
 * Adds an in-place Fisher-Yates shuffle to List<T> using Unity's random generator.
 */
using System.Collections.Generic;

namespace Project
{
    /// <summary>
    /// Listの拡張
    /// </summary>
    public static class ListExtension
    {
        /// <summary>
        /// 並びをランダムに入れ替える（Fisher-Yates）
        /// </summary>
        public static void Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // The int overload of Range excludes its upper bound, so j runs from 0 to i. Empty
                // and one-item lists skip the loop.
                int j = UnityEngine.Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
