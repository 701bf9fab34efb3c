using System;

namespace BaseCore.Util
{
    /// <summary>
    /// 枚举工具类
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// 转换为枚举类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T? TryParseOrDefaultNull<T>(string value) where T : struct
        {
            // Enum.TryParse also accepts numeric strings, so "7" succeeds even when no member has
            // that value; a null or empty value gives null.
            if (System.Enum.TryParse(value, out T result))
            {
                return result;
            }
            return null;
        }
        /// <summary>
        /// 转换为枚举类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T? TryParseOrDefaultNull<T>(object value) where T : struct
        {
            // A null value yields null instead of throwing; anything else is parsed through its
            // ToString text.
            if (value != null && System.Enum.TryParse(value.ToString(), out T result))
            {
                return result;
            }
            return null;
        }
    }
}
