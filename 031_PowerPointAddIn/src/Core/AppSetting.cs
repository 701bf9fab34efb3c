/*
 * Supplies service endpoints and credentials from two sources. The two URLs come from
 * JalleRenConfiguration sections, fall back to built-in defaults when blank, are cached in static
 * fields on first use, and are logged on every read. The OSS and client values come from
 * appSettings through TryGetValueFromConfig on every access, with no caching, and default to an
 * empty string when the key is missing or empty.
 */
using System.Configuration;
using System.Runtime.CompilerServices;
using JalleRen.Core.Configuration;

namespace PowerPointAddIn.Core
{
	public class AppSetting
	{
		private const string DefaultApiUrl = "https://api.lessonservice.example";
		private const string DefaultLectureUrl = "https://lesson.lessonservice.example";
		private static string apiUrl;

		private static string lectureUrl;

		/// <summary>
		/// key is filled with the calling property's name by CallerMemberName unless supressKey is
		/// given, and every caller here passes one. A missing or empty value yields
		/// defaultTValueFunc() and skips parseFunc. Any failure, including one thrown by parseFunc,
		/// is rethrown as a plain Exception whose message carries the key and the original message.
		/// </summary>
		private static T TryGetValueFromConfig<T>(
			System.Func<string, T> parseFunc,
			System.Func<T> defaultTValueFunc,
			[CallerMemberName] string key = "",
			string supressKey = "")
		{
			try
			{
				if (!string.IsNullOrEmpty(supressKey))
				{
					key = supressKey;
				}

				var value = ConfigurationManager.AppSettings[key];
				return string.IsNullOrEmpty(value) ? defaultTValueFunc() : parseFunc(value);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("配置文件错误:[" + key + "] " + ex.Message);
			}
		}

		public static string MIVEVO_API
		{
			get
			{
				// The cache is refilled only while it is blank; GetApiUrl substitutes the default
				// for an empty value, so in the usual case the first read fills the cache for the
				// rest of the process.
				if (string.IsNullOrWhiteSpace(apiUrl))
				{
					apiUrl = GetApiUrl();
				}
				ThreadCache.LogInfo.Info("获取接口地址：" + apiUrl);
				return apiUrl;
			}
		}

		/// <summary>
		/// Unlike MIVEVO_API, this reads the configuration on each call and does not touch the
		/// cache.
		/// </summary>
		public static string GetApiUrl()
		{
			var apiurl = JalleRenConfiguration.JalleRenServer.GetStringValue("MIVEVO_API");
			if (string.IsNullOrEmpty(apiurl))
			{
				apiurl = DefaultApiUrl;
			}

			return apiurl;
		}

		public static string Lecture
		{
			get
			{
				if (string.IsNullOrWhiteSpace(lectureUrl))
				{
					lectureUrl = GetLectureUrl();
				}
				ThreadCache.LogInfo.Info("获取备课地址：" + lectureUrl);
				return lectureUrl;
			}
		}

		private static string GetLectureUrl()
		{
			// Reads from a different configuration section than the API URL, and treats a
			// whitespace-only value as missing.
			var lectureurl = JalleRenConfiguration.AlneTro.GetStringValue("Lecture");
			if (string.IsNullOrWhiteSpace(lectureurl))
			{
				lectureurl = DefaultLectureUrl;
			}

			return lectureurl;
		}

		/// <summary>
		/// This and the following credential properties all share one pattern: an identity parse,
		/// an empty-string default and an explicit appSettings key. Each read goes back to
		/// ConfigurationManager, so a changed value is seen without restarting.
		/// </summary>
		public static string OSSAccessKeyId
		{
			get
			{
				return TryGetValueFromConfig(
					a => a,
					() => string.Empty // 默认值
					, supressKey: "oss:accesskeyid");
			}
		}

		public static string OSSAccessKeySecret
		{
			get
			{
				return TryGetValueFromConfig(
					a => a,
					() => string.Empty // 默认值
					, supressKey: "oss:accesskeysecret");
			}
		}

		public static string OSSEndpoint
		{
			get
			{
				return TryGetValueFromConfig(
					a => a,
					() => string.Empty // 默认值
					, supressKey: "oss:endpoint");
			}
		}

		public static string OSSBucket
		{
			get
			{
				return TryGetValueFromConfig(
					a => a,
					() => string.Empty // 默认值
					, supressKey: "oss:bucket");
			}
		}

		public static string Client_Id
		{
			get
			{
				return TryGetValueFromConfig(
					a => a,
					() => string.Empty // 默认值
					, supressKey: "client_id");
			}
		}

		public static string Client_Secret
		{
			get
			{
				return TryGetValueFromConfig(
					a => a,
					() => string.Empty // 默认值
					, supressKey: "client_secret");
			}
		}
	}
}
