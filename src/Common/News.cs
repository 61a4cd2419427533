/*
 * Serializable notice record: type number, title, body, update date text and a new flag.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// お知らせ
    /// </summary>
    [Serializable]
    public class News
    {
        public int newsType;
        public string newsTitle = "";
        public string newsText = "";
        public string updateDate = "";
        public bool isNew;
    }
}
