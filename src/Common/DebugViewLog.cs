using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// 画面に出すデバッグ用ログ
    /// </summary>
    public static class DebugViewLog
    {
        /// <summary>
        /// ログを出す
        /// </summary>
        /// <param name="message">内容</param>
        /// <param name="time">表示する秒数</param>
        public static void PrintLog(string message, float time)
        {
            Debug.Log(message);
        }
    }
}
