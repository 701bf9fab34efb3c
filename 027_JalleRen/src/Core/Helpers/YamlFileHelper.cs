/*
 * Reads and writes YAML files by mapping them to and from objects of type T with the library's
 * default builder settings; errors during parsing or serializing are logged instead of thrown.
 */
using System.IO;
using JalleRen.Logger;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace JalleRen.Core.Helpers
{
	/// <summary>
	/// 配置文件相关
	/// </summary>
	public class YamlFileHelper
	{
		/// <summary>
		/// 读取Yaml文件
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="path">文件位置</param>
		/// <returns></returns>
		public static T ReadYamlFile<T>(string path)
		{
			if (File.Exists(path))
			{
				using (StreamReader sr = new StreamReader(path))
				{
					try
					{
						var d = new DeserializerBuilder().Build();
						return d.Deserialize<T>(sr);
					}
					catch (System.Exception ex)
					{
						//写日志
						JalleRenLogManager.DefaultLogger.Error(ex);
					}
				}
			}
			// A missing file and a failed parse both return default(T), which is null for
			// reference types.
			return default(T);
		}
		/// <summary>
		/// 更新Yaml文件
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="path"></param>
		/// <param name="source"></param>
		public static void UpdateYamlFile<T>(string path, T source)
		{
			// Opening the writer empties any existing file before serialization starts, and an
			// error while opening the path is not caught here.
			using (StreamWriter sr = new StreamWriter(path))
			{
				try
				{
					var serializer = new SerializerBuilder().Build();
					serializer.Serialize(sr, source);
				}
				catch (System.Exception ex)
				{
					//写日志
					JalleRenLogManager.DefaultLogger.Error(ex);
				}
			}
		}
	}
}
