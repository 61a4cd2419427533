/*
 * Helper that converts server UTC timestamps to device local time.
 */
using System;
using System.Globalization;

namespace Project
{
    /// <summary>
    /// 共通の便利処理
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// サーバーの日時（UTC）を端末の現地時刻にする
        /// </summary>
        public static DateTime GetLocalDateTime(string utcDateTime)
        {
            DateTime time;
            // AssumeUniversal reads strings without an offset as UTC; for example, 09:00 becomes
            // 18:00 on a device at UTC+9.
            if (DateTime.TryParse(utcDateTime, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
            {
                return time.ToLocalTime();
            }
            // Unparseable or null input yields the current local time instead of throwing.
            return DateTime.Now;
        }
    }
}
