/*
 * Serializable payload for the organization lesson-end request: content case and ID, the minigame
 * total in milliseconds, and question, minigame and phoneme lists that start empty and are
 * appended to.
 */
using System;
using System.Collections.Generic;

namespace Project.Common
{
    /// <summary>
    /// 団体向け学習終了APIの送信内容
    /// </summary>
    [Serializable]
    public class OrgEndRequest
    {
        public int contentCase;
        public int contentID;
        /// <summary>ミニゲームの合計時間(ミリ秒)</summary>
        public int minigameTotalTime;
        public List<OrgQuestionInfo> questionInfo = new List<OrgQuestionInfo>();
        public List<OrgGame> gameInfo = new List<OrgGame>();
        public List<PhonemeInfo> phonemeInfo = new List<PhonemeInfo>();
    }
}
