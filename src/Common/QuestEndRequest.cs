/*
 * Serializable quest-end payload: WebApiManager sends it as JSON to the story, Say It, roleplay
 * and collaboration end endpoints, and nests it under "request" for the mini-game end.
 */
using System;
using System.Collections.Generic;

namespace Project.Common
{
    /// <summary>
    /// クエスト（コラボ）終了APIの送信内容
    /// </summary>
    [Serializable]
    public class QuestEndRequest
    {
        public int id;
        public int lpt;
        public float pronunciationEval;
        public float impressionEval;
        public float fluencyEval;
        public float talkEval;
        public List<OrgGame> gameInfo = new List<OrgGame>();
        public List<PhonemeInfo> phonemeInfo = new List<PhonemeInfo>();
    }
}
