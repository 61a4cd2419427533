namespace Project.Common
{
    /// <summary>
    /// Say It の問題CSVの1行（解答候補）
    /// </summary>
    public class QuestionDetails
    {
        /// <summary>単語ID</summary>
        public int wordId;
        /// <summary>選択肢</summary>
        public string choice = "";
        /// <summary>日本語解答</summary>
        public string answerJp = "";
        /// <summary>英語解答</summary>
        public string answerEn = "";
        /// <summary>お手本音声の文</summary>
        public string voiceText = "";
        /// <summary>音声認識の判定文</summary>
        public string juliusText = "";
    }
}
