/*
 * Extension that converts a DateTime into a JavaScript-style millisecond timestamp counted from
 * the Unix epoch.
 */
using System;

namespace Teaching.Core.Extensions
{
    /// <summary>
    /// 关于时间的额外方法
    /// </summary>
    public static class DateTimeExtension
    {
        /// <summary>
        /// 获取java前端的时间戳毫秒数
        /// <para>说明：JS的时间戳是指从格林威治时间的1970年01月01日00时00分00秒(北京时间1970年01月01日08时00分00秒)起至现在的总毫秒数</para> 
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long ToJavaScriptTimeStamp(this DateTime dateTime)
        {
            // The epoch is shifted into the current local zone first, so a local time in UTC+8 one
            // second after 08:00 on the epoch day gives 1000; the fractional milliseconds are cut
            // off by the cast.
            DateTime timeStampStartTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (long)(dateTime - timeStampStartTime).TotalMilliseconds;
        }
    }
}
