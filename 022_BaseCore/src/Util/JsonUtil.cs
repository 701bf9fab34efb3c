/*
 * Thin static wrappers over Newtonsoft.Json that deserialize a typed object from a file, parse a
 * string into a JObject, and serialize a JObject back to text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace BaseCore.Util
{
    /// <summary>
    /// Json工具类
    /// </summary>
    public class JsonUtil
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated; all members are static.
        /// </summary>
        private JsonUtil()
        {
        }

        /// <summary>
        /// 反序化对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonFilePath"></param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string jsonFilePath)
        {
            if (!File.Exists(jsonFilePath))
            {
                throw new FileNotFoundException(jsonFilePath + "文件不存在");
            }
            string json = File.ReadAllText(jsonFilePath);
            // A file containing only whitespace is rejected with ArgumentException, separately
            // from the missing-file case above.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException(jsonFilePath + "文件内容为空");
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 反序列对象
        /// </summary>
        /// <param name="para">Json字符串</param>
        /// <returns></returns>
        public static JObject parseObjectByString(object para)
        {
            try
            {
                // The 'as' cast turns any non-string argument into null before parsing, so only
                // string input can succeed.
                return JObject.Parse(para as string);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        public static string SerializeObject(JObject jObject)
        {
            return JsonConvert.SerializeObject(jObject);
        }
    }
}
