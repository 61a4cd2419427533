/*
 * Serializable reward record; SmallItem keeps a list of these as its fixed rewards.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// 報酬
    /// </summary>
    [Serializable]
    public class Reward
    {
        public int itemType;
        public int itemId;
        public int itemNum;
        public int pointType;
        public int pointNum;
    }
}
