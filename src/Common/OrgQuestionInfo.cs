/*
 * Serializable record of one answered question for the organization end request: number, result,
 * time, texts shown and recognized, and a speaker ID.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// 団体向け：1問の回答情報（送信用）
    /// </summary>
    [Serializable]
    public class OrgQuestionInfo
    {
        public int no;
        public int result;
        public int time;
        public string questionText = "";
        public string correctText = "";
        public string answerText = "";
        public string juliusText = "";
        public int speakID;
    }
}
