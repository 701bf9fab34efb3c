/*
 * Converts between numeric timestamps and DateTime values, using a fixed base of 1970-01-01 08:00
 * instead of midnight. The conversions into DateTime add milliseconds or seconds to that base. The
 * "now" methods share GetNowTimeSpan, which takes DateTime.UtcNow minus the base and reads the
 * result as whole milliseconds or seconds.
 */
using System;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    ///  日期相关的操作
    /// </summary>
    public class DateTimeHelper
    {
        /// <summary>
        ///  基础日期
        /// </summary>
        public static DateTime DateStart
        {
            get
            {
                // A new value is built on each read, with Kind left Unspecified. ToDateTime(0)
                // returns 1970-01-01 08:00:00.
                return new DateTime(1970, 1, 1, 8, 0, 0);
            }
        }

        /// <summary>
        ///  时间戳转日期时间
        /// </summary>
        /// <param name="timeStamps">时间戳</param>
        /// <returns>得到日期</returns>
        public static DateTime ToDateTime(long timeStamps)
        {
            // Negative input moves before the base, so -3600000 gives 07:00 on the same day.
            DateTime dtResult = DateStart.AddMilliseconds(timeStamps);
            return dtResult;
        }

        /// <summary>
        /// 按秒转日期
        /// </summary>
        /// <param name="timeStamps">时间戳</param>
        /// <returns>得到日期</returns>
        public static DateTime ToDateTimeSecond(long timeStamps)
        {
            // This is the seconds counterpart of ToDateTime, so ToDateTimeSecond(60) gives
            // 08:01:00.
            DateTime dtResult = DateStart.AddSeconds(timeStamps);
            return dtResult;
        }

        /// <summary>
        ///  获取Timestamp
        /// </summary>
        /// <returns>毫秒时间戳</returns>
        public static string GetTimeStamp()
        {
            // Convert.ToInt64 rounds the fractional milliseconds to the nearest whole number
            // instead of truncating them.
            return Convert.ToInt64(GetNowTimeSpan().TotalMilliseconds).ToString();
        }

        /// <summary>
        ///  Date转Unix
        /// </summary>
        /// <param name="specifyTime">需要转换的时间</param>
        /// <returns>返回Unix时间戳</returns>
        public static string DateTimeToUnixTimestamp(DateTime specifyTime)
        {
            // The time of day is dropped here, so any moment on 1970-01-02 becomes midnight minus
            // 08:00 of the day before: 16 hours, written as "57600000". Dates before the base give
            // a negative string.
            DateTime bTime = new DateTime(specifyTime.Year, specifyTime.Month, specifyTime.Day);
            return (bTime - DateStart).TotalMilliseconds.ToString();
        }

        /// <summary>
        /// 当前时间距离 基础时间 的毫秒
        /// </summary>
        /// <returns>毫秒数</returns>
        public static long GetNowTimeStamp()
        {
            return Convert.ToInt64(GetNowTimeSpan().TotalMilliseconds);
        }

        /// <summary>
        /// 当前时间距离 基础时间 秒
        /// </summary>
        /// <returns>1312321</returns>
        public static long GetNowTimeSecond()
        {
            return Convert.ToInt64(GetNowTimeSpan().TotalSeconds);
        }

        /// <summary>
        ///  获取当前时间归一后的时间
        /// </summary>
        private static TimeSpan GetNowTimeSpan()
        {
            // DateTime subtraction compares ticks and ignores Kind, so this span runs from 08:00
            // on the base date, read on the UTC clock.
            return DateTime.UtcNow - DateStart;
        }
    }
}
