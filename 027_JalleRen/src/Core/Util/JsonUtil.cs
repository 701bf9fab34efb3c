/*
 * Static helpers over Newtonsoft.Json: serializing a JObject to text, loading a typed object from
 * a JSON file, and parsing a request object into a JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// Json操作工具类,使用Newtonsoft的库
    /// 
    /// </summary>
    public class JsonUtil
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, leaving only its static
        /// members.
        /// </summary>
        private JsonUtil() { }
        /// <summary>
        /// 序列化一个<see cref="JObject"/>
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        public static string SerializeObject(JObject jObject)
        {
            // The cast to object picks the general object overload of SerializeObject.
            return JsonConvert.SerializeObject((object)jObject);
        }

        /// <summary>
        /// 读取源为Json文件进行反序列化为指定类型T
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="jsonFilePath">Json文件路径</param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string jsonFilePath)
        {
            // A missing file and blank content are reported as different exceptions, so
            // JsonConvert is never handed empty text; a file containing only null still yields
            // default(T).
            if (!File.Exists(jsonFilePath))
                throw new FileNotFoundException(jsonFilePath + "文件不存在");
            var jsonStr = File.ReadAllText(jsonFilePath);
            if (string.IsNullOrWhiteSpace(jsonStr))
                throw new ArgumentException(jsonFilePath + "文件内容为空");
            return JsonConvert.DeserializeObject<T>(jsonStr);
        }

        /// <summary>
        /// 将请求报文的请求内容为Json对象
        /// </summary>
        /// <param name="para">请求类型,wcf接口是<see cref="System.String"/></param>
        /// <returns></returns>
        /// <exception cref="Exception">转换失败,则报错</exception>
        public static JObject parseObjectByString(object para)
        {
            try
            {
                // as string turns any non-string argument into null, which makes Parse throw;
                // valid JSON whose top level is not an object, such as an array, also throws.
                return JObject.Parse(para as string);
            }
            catch (Exception except)
            {
                throw except;
            }
        }
    }
}
