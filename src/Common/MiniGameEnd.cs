/*
 * Serializable set of integer fields for a finished mini-game's scores, combo counts and question
 * counts; it holds no logic and computes none of the totals.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// ミニゲーム終了時の得点
    /// </summary>
    [Serializable]
    public class MiniGameEnd
    {
        public int score;
        public int totalScore;
        public int timeBonusScore;
        public int comboCount;
        public int comboScore;
        public int lighningScore;
        public int lighningCount;
        public int lighningCount2;
        public int questionsNum;
        public int correctNum;
    }
}
