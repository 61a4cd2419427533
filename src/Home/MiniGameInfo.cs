/*
 * Serializable record of one mini game's id, level, battery and gold values plus its fixed reward
 * list; it has no logic.
 */
using System;
using System.Collections.Generic;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ミニゲーム情報
    /// </summary>
    [Serializable]
    public class MiniGameInfo
    {
        public int miniGameId;
        public int level;
        public int battery;
        public int gold;
        // 固定報酬
        public List<Reward> reward = new List<Reward>();
    }
}
