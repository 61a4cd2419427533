/*
 * Serializable topic record with an id, English and Japanese names, and an order number.
 */
using System;

namespace Project.Home
{
    /// <summary>
    /// コラボのトピック情報
    /// </summary>
    [Serializable]
    public class TopicInfo
    {
        public int id;
        public string topicNameEn = string.Empty;
        public string topicNameJp = string.Empty;
        public int orderNo;
    }
}
