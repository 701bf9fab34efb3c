using System;
using System.Windows.Media.Imaging;
using JalleRen.Core.Util;

namespace JalleRen.Core.Helpers
{
    /// <summary>
    /// 常用转换
    /// </summary>
    public static class CommonUtils
    {
        /// <summary>
        /// 转为整数，不是整数时为 0
        /// </summary>
        public static int ToInt(this string value)
        {
            // TryParse leaves 0 on failure: null, "", "1.5" and an overflow such as "3000000000"
            // all give 0.
            int.TryParse(value, out var result);
            return result;
        }

        /// <summary>
        /// 转为小数，不是数字时为 0
        /// </summary>
        public static double ToDoublue(this string value)
        {
            // Parsed with the current culture, so the decimal separator follows the system
            // settings.
            double.TryParse(value, out var result);
            return result;
        }

        /// <summary>
        /// 毫秒时间戳转为时间
        /// </summary>
        public static DateTime ToDateTime(this long timeStamp)
        {
            return TimeUtil.TranslateTimeStampToDateTime(timeStamp);
        }

        /// <summary>
        /// 'yyyy-MM-dd HH:mm:ss' 时间转为毫秒
        /// </summary>
        public static long TranslateDateTimeToMillseconds(string dateTime)
        {
            return TimeUtil.TranslateDateTimeToMillseconds(dateTime);
        }

        /// <summary>
        /// 验证码图片（base64，可带 "data:image/...;base64," 前缀）转为图片
        /// </summary>
        public static BitmapImage GetVerificationBitmap(this string base64)
        {
            // IndexOf gives -1 without a comma, so Substring(0) keeps the whole string.
            // "data:image/png;base64,AAAA" becomes "AAAA". Text that is not base64 throws
            // FormatException.
            return ImageUtil.GetImageFromMemory(Convert.FromBase64String(base64.Substring(base64.IndexOf(',') + 1)));
        }
    }
}
