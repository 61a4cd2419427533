/*
 * Serializable result that the server returns nested as studyEnd in end responses; evaluations are
 * integers here, while QuestEndRequest sends them as floats.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// 学習終了時にサーバーが返す評価
    /// </summary>
    [Serializable]
    public class StudyEnd
    {
        public string middleItemName = "";
        public int lpt;
        public int questionsNum;
        public int correctNum;
        public int judgement;
        public int accuracy;
        public int pronunciationEval;
        public int impressionEval;
        public int fluencyEval;
        public int talkEval;
        public int bestTime;
        public int averageTime;
        public int bestAverageTime;
        public UserInfo userInfo;
    }
}
