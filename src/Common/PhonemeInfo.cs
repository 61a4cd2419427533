using System;

namespace Project.Common
{
    /// <summary>
    /// 発話パートごとの音素の判定
    /// </summary>
    [Serializable]
    public class PhonemeInfo
    {
        /// <summary>発話パート</summary>
        public int part;
        /// <summary>認識した音素</summary>
        public string phoneme = "";
        /// <summary>正解したか</summary>
        public bool isCorrect;
    }
}
