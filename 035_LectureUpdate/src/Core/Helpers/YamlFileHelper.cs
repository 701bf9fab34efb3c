/*
 * Reads and writes a YAML file as one object with YamlDotNet; errors are logged, not thrown.
 */
using System;
using YamlDotNet.Serialization;

namespace Lecture.Update.Core.Helpers
{
    class YamlFileHelper
    {
        /// <summary>
        /// 读取yaml文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T ReadYamlFile<T>(string path)
        {
            if (System.IO.File.Exists(path))
            {
                using (var reader = new System.IO.StreamReader(path))
                {
                    try
                    {
                        // Keys with no matching property are skipped rather than failing the whole
                        // read.
                        var deserializer = new DeserializerBuilder().IgnoreUnmatchedProperties().Build();
                        return deserializer.Deserialize<T>(reader);
                    }
                    catch (Exception ex)
                    {
                        App.Log.Error(ex);
                    }
                }
            }

            // A missing file and a parse error both yield default(T), so the caller gets the same
            // result in either case.
            return default(T);

        }



        /// <summary>
        /// 更新 yaml文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static void UpdateYamlFile<T>(string path, T source)
        {
            // StreamWriter creates the file or overwrites its contents, so afterwards the file
            // holds only what the serializer wrote; a serializer error is logged and not rethrown.
            using (var writer = new System.IO.StreamWriter(path))
            {
                try
                {
                    var deserializer = new SerializerBuilder().Build();
                    deserializer.Serialize(writer, source);
                }
                catch (Exception ex)
                {
                    App.Log.Error(ex);
                }
            }
        }
    }
}
