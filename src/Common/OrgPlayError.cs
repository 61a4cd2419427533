using System;

namespace Project.Common
{
    /// <summary>
    /// 団体向け：1問ごとの回答記録（リザルトの一覧と送信に使う）
    /// </summary>
    [Serializable]
    public class OrgPlayError
    {
        /// <summary>問題番号</summary>
        public int isNo;
        /// <summary>問題・回答のID</summary>
        public int Id;
        /// <summary>正解の英文</summary>
        public string answerEn = "";
        /// <summary>正解の和文</summary>
        public string answerJp = "";
        /// <summary>回答した英文</summary>
        public string errorEn = "";
        /// <summary>回答した和文</summary>
        public string errorJp = "";
        /// <summary>問題文</summary>
        public string isString = "";
        /// <summary>回答した文</summary>
        public string isAnser = "";
        /// <summary>読み上げ文</summary>
        public string VoiceText = "";
        /// <summary>得点</summary>
        public int score;
        /// <summary>正解したか</summary>
        public bool crrect;
        /// <summary>回答時間(秒)</summary>
        public float time;
        /// <summary>実際にかかった時間(秒)</summary>
        public float realTime;
        /// <summary>瞬間タッチの問題番号</summary>
        public int lightningIsNo;
    }
}
