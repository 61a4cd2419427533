/*
 * Serializable body for the retire endpoints; WebApiManager sends it unchanged through
 * JsonUtility.ToJson.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// 途中でやめた時の送信内容
    /// </summary>
    [Serializable]
    public class RetireRequest
    {
        public int id;
        public int lpt;
        public int retirePart;
    }
}
