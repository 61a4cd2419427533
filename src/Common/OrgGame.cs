using System;

namespace Project.Common
{
    /// <summary>
    /// ミニゲームの1問の結果（送信用）
    /// </summary>
    [Serializable]
    public class OrgGame
    {
        /// <summary>問題ID</summary>
        public int Id;
        /// <summary>正解数</summary>
        public int Count;
        /// <summary>回答時間(ミリ秒)</summary>
        public int timeUp;
    }
}
