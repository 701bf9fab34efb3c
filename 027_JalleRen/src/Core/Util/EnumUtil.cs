/*
 * Converts a string or any object to an enum value, returning null instead of throwing when the
 * conversion fails.
 */
using System;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 枚举扩展方法
    /// </summary>
    public static class EnumUtil  
    {   
        /// <summary>
        /// 尝试将字符串转换为特定类型,无法转换则为null
        /// 用于转换数据库中的SearchValue字符串为枚举
        /// </summary>
        /// <param name="value">要进行转换的值</param>
        /// <typeparam name="T">要返回的目标枚举类型</typeparam>
        /// <returns>转换后的枚举值</returns>
        public static T? TryParseOrDefaultNull<T>(string value) where T : struct
        {
            // Accepts member names (case-sensitive) and numeric text; numbers matching no member
            // still succeed, e.g. "99" gives (T)99. T must be an enum, since Enum.TryParse throws
            // for other structs.
            if (Enum.TryParse(value, out T result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 尝试将字符串转换为特定类型
        /// 用于转换数据库中的SearchValue字符串为枚举
        /// </summary>
        /// <param name="value">要进行转换的值</param>
        /// <typeparam name="T">要返回的目标枚举类型</typeparam>
        /// <returns>转换后的枚举值</returns>
        public static T? TryParseOrDefaultNull<T>(object value) where T : struct
        {
            // Null is checked first because ToString is called on the value below.
            if (value == null)
            {
                return null;
            }
            // Goes through ToString, so a boxed enum becomes its member name and a boxed int its
            // digits before parsing.
            if (Enum.TryParse(value.ToString(), out T result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }
    }

}
