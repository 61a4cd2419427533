/*
 * Serializable user record returned by the server inside study-end and retire responses.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// サーバーが返すユーザー情報
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public int userId;
        public string name;
        public bool isIAP;
    }
}
