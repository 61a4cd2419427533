using System;

namespace Project.Common
{
    /// <summary>
    /// Say It の出題情報
    /// </summary>
    [Serializable]
    public class Question
    {
        /// <summary>パックID</summary>
        public int packId;
        /// <summary>辞書ID（問題CSVと音声認識辞書）</summary>
        public int dictionaryId;
        /// <summary>画像ID（0なら画像なし）</summary>
        public int imageId;
        /// <summary>問題文</summary>
        public string questionText = "";
        /// <summary>ヒント</summary>
        public string hintText = "";
    }
}
