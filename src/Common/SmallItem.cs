/*
 * Serializable record for one small item: numeric fields, a clear flag, and a list of Reward
 * entries given as fixed rewards.
 */
using System;
using System.Collections.Generic;

namespace Project.Common
{
    /// <summary>
    /// 小項目(クエスト詳細ポップアップに表示する1件)
    /// </summary>
    [Serializable]
    public class SmallItem
    {
        public int id;
        public int level;
        public int battery;
        public int gold;
        public bool isClear;
        // 固定報酬
        public List<Reward> ConstantReward = new List<Reward>();
    }
}
