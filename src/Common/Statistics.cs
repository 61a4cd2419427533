/*
 * Serializable per-question record of the miss count and answer time, marked as debug data.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// 瞬間タッチの統計（デバッグ）
    /// </summary>
    [Serializable]
    public class Statistics
    {
        public string question = "";
        public int missCount;
        public float answerTime;
    }
}
