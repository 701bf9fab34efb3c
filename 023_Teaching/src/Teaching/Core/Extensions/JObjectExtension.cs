/*
 * Parses the value stored under one key of a JObject as a JObject of its own, for values that
 * carry nested JSON either as a token or as text.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Teaching.Core.Extensions
{
    /// <summary>
    /// 负责 JObject 对象的额外方法
    /// </summary>
    public static class JObjectExtension
    {
        /// <summary>
        /// 将键值转换为 JObject
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static JObject DeepParse(this JObject obj, string key)
        {
            // A null object, an absent key or a null token all give null instead of an exception.
            if (obj == null || !obj.ContainsKey(key) || obj[key] == null)
            {
                return null;
            }
            try
            {
                // The token's text is parsed again, so a value that is not a JSON object, such as
                // a number, makes JObject.Parse throw and the exception reaches the caller.
                return JObject.Parse(obj[key].ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
