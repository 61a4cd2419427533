namespace Project
{
    /// <summary>
    /// 画面・送信に使う定型文
    /// </summary>
    public static class DefineText
    {
        /// <summary>問題文が無い時の問題文</summary>
        public const string QUESTION_TEXT_BASE = "英語で話してください";
        /// <summary>認識できなかった時の回答</summary>
        public const string ANSWER_TEXT_UNRECOGNIZABLE = "（認識不能）";
        /// <summary>スキップした時の回答</summary>
        public const string ANSWER_TEXT_SKIP = "（スキップ）";
        /// <summary>時間切れの時の回答</summary>
        public const string ANSWER_TEXT_TIMEUP = "（時間切れ）";
        /// <summary>言語モデルに無い言葉（隠し言葉）を表す単語</summary>
        public const string PHWORD = "PHWORD";
        /// <summary>隠し言葉が含まれていた時のログ</summary>
        public const string PHWORD_LOG = "隠し言葉が含まれるので認識不能にします: {0}";
    }
}
