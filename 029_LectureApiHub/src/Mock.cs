/*
 * Deserializes a named JSON file from the Mock folder under the application base directory, so
 * debugging can run without the server.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Lecture.ApiHub {
    /// <summary>
    /// 模拟接口(供调试请求正式环境使用)
    /// </summary>
    class Mock {
        /// <summary>
        /// 读取本地Mock目录下的json文件并反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonFileName"></param>
        /// <returns></returns>
        internal async static Task<T> GetAsync<T>(string jsonFileName) {
            return await Task.Run(() => {
                // The read runs on a thread-pool thread using the platform default encoding; a
                // missing file or invalid JSON throws to the caller.
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"/Mock/" + $"{jsonFileName}" + ".json", Encoding.Default));
            }).ConfigureAwait(false);
        }
    }
}
