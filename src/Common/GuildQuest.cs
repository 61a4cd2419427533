/*
 * Serializable record of one guild quest: a numeric ID plus title and detail text.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// ギルドクエスト
    /// </summary>
    [Serializable]
    public class GuildQuest
    {
        public int id;
        public string title = "";
        public string detail = "";
    }
}
