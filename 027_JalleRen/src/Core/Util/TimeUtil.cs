/*
 * Converts between DateTime and Unix-epoch counts in milliseconds or seconds. GetNowTimeStamp and
 * GetNowTimeSecond use UTC now against the epoch. ConvertDateTimeToInt shifts the epoch into the
 * machine's local zone. The two translate methods fix the epoch at 08:00, so they match local time
 * only in a UTC+8 zone.
 */
using System;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 时间工具
    /// </summary>
    public static class TimeUtil
    {
        public static long TimeNow
        {
            get
            {
                // Local now against the local-shifted epoch, in milliseconds, so it should match
                // GetNowTimeStamp.
                return ConvertDateTimeToInt(DateTime.Now);
            }
        }

        /// <summary>
        /// 获取时间戳毫秒单位 13位
        /// </summary>
        public static long GetNowTimeStamp()
        {
            // Convert.ToInt64 rounds the fractional milliseconds to the nearest whole number.
            return Convert.ToInt64(GetNowTimeSpan().TotalMilliseconds);
        }

        /// <summary>
        /// 获取时间戳秒单位 10位
        /// </summary>
        public static long GetNowTimeSecond()
        {
            return Convert.ToInt64(GetNowTimeSpan().TotalSeconds);
        }

        private static TimeSpan GetNowTimeSpan()
        {
            // UtcNow is compared with a Kind-unspecified epoch; subtraction ignores Kind, so this
            // is the true Unix offset.
            return DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        }

        /// <summary>
        /// 将c# DateTime时间格式转换为Unix时间戳格式（时区问题 耗将生成时间转换为世界标准时间）
        /// </summary>
        /// <param name="time">DateTime</param>
        /// <returns>long</returns>
        public static long ConvertDateTimeToInt(System.DateTime time)
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            // One tick is 100 ns, so 10000 ticks make 1 ms; the integer division drops any
            // sub-millisecond remainder.
            long t = (time.Ticks - startTime.Ticks) / 10000;   //除10000调整为13位      
            return Convert.ToInt64(t);
        }

        /// <summary>
        /// 时间戳转换为时间
        /// ！毫秒
        /// </summary>
        public static DateTime TranslateTimeStampToDateTime(long timeStamp)
        {
            // For example, timestamp 0 gives 1970-01-01 08:00, which is local time in UTC+8
            // whatever zone the machine is in.
            return new DateTime(1970, 1, 1, 8, 0, 0, 0).AddMilliseconds(timeStamp);
        }

        /// <summary>
        /// 时间转化为毫秒
        /// 格式Format: DateTime
        /// 'yyyy-MM-dd HH:mm:ss'
        /// </summary>
        public static long TranslateDateTimeToMillseconds(string dateTime)
        {
            if (string.IsNullOrWhiteSpace(dateTime))
            {
                return 0;
            }
            // TryParse follows the current culture. A parse failure is logged and returns 0, the
            // same value as blank input.
            if (!DateTime.TryParse(dateTime, out var reminderTime))
            {
                Log.Error($"TimeUtil.TranslateDateTimeToMillseconds:时间转换失败：{dateTime} 不是正确的时间格式");
                return 0;
            }
            // This is the inverse of TranslateTimeStampToDateTime; for example, "1970-01-01
            // 08:00:01" gives 1000.
            return Convert.ToInt64((reminderTime - new DateTime(1970, 1, 1, 8, 0, 0, 0)).TotalMilliseconds);
        }
    }
}
