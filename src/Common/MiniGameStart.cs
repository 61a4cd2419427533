using System;

namespace Project.Common
{
    /// <summary>
    /// ミニゲーム開始時の情報
    /// </summary>
    [Serializable]
    public class MiniGameStart
    {
        /// <summary>レベル倍率</summary>
        public float levelMagnification = 1.0f;
    }
}
