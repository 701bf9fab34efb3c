/*
 * Static helpers with no shared state apart from one HttpClient. The client is built once in the
 * static constructor with fixed headers and a 10-second timeout and serves the blocking GET
 * helper, which uses GetWebStyleFormData to build its query string. Other members percent-encode
 * text, compare version strings, write a value under the current user's Internet Explorer registry
 * key, and read or normalise add-in settings.
 */
using JalleRen.Core.Configuration;
using JalleRen.Core.Extensions;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace PowerPointAddIn.Core.Helper
{
	public class ValvoroUtil
	{
        #region Static HttpClient

        /// <summary>
        /// Shared by every call, so its default headers and timeout apply to all requests made
        /// here.
        /// </summary>
        private static readonly HttpClient httpClient;
        #endregion

        private static string IEKey = @"Software\Microsoft\Internet Explorer";

        [System.Runtime.InteropServices.DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        /// <summary>
        /// Runs once before first use; the timeout set here also bounds GetFromUrlAsync regardless
        /// of its timeout argument.
        /// </summary>
        static ValvoroUtil()
        {
            httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("client-info", "APP_VERSION_PPTADDIN_PC");
            httpClient.DefaultRequestHeaders.Add("user-agent", "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko");
            httpClient.Timeout = TimeSpan.FromMilliseconds(10000);
        }

        public static RegistryKey OpenDefaultIEKey()
        {
            // CreateSubKey opens the key if it exists and creates it otherwise, and returns it
            // writable.
            return Registry.CurrentUser.CreateSubKey(IEKey, true);
        }

        public static void SetIEStyles()
        {
            RegistryKey rootKey = ValvoroUtil.OpenDefaultIEKey();
            RegistryKey BFKSubKey = rootKey?.CreateSubKey("Styles");
            int color = 0;
            // The hex string parses to -1 as a signed int, which is stored as the DWORD
            // 0xFFFFFFFF.
            color = Convert.ToInt32("ffffffff", 16);
            BFKSubKey.SetValue("MaxScriptStatements", color, RegistryValueKind.DWord); //写入值到键
        }

        /// <summary>
        /// Returns true only when webVer is strictly greater. Components compare numerically, so
        /// "1.10" against "1.9" gives true. Empty or unparsable input gives false, and a parse
        /// error is logged.
        /// </summary>
        public static bool CompareVersion(string webVer, string fileVer)
        {
            try
            {
                if (string.IsNullOrEmpty(webVer) || string.IsNullOrEmpty(fileVer)) return false;
                Version web = new Version(webVer);
                Version file = new Version(fileVer);
                //对比版本
                if (web > file)
                    return true;
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error(ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// Blocks on .Result until the response arrives or the client timeout expires. Any failure,
        /// including a non-success status, is logged and turns into a null return.
        /// </summary>
        public static string GetFromUrlAsync(string url, Dictionary<string, string> formData, string userAgent = null,int timeout=3000)
		{
			try
            {
                if (formData != null)
                {
                    url = url + "?" + GetWebStyleFormData(formData);
                }
                var res = httpClient.GetStringAsync(url);
                return res.Result;
			}
            catch (Exception e)
			{
				ThreadCache.LogInfo.Error($"GetFromUrl，url：{url}，formData：{formData.ConvertToString()}，timeout：{timeout}" + e.Message, e);
				return null;
			}

		}

		/// <summary>
		/// Joins pairs with '&amp;' in the dictionary's enumeration order and writes keys and
		/// values as given, without escaping. For example, {a:"1", b:"2"} gives "a=1&amp;b=2", and
		/// an empty dictionary gives "".
		/// </summary>
		public static string GetWebStyleFormData(Dictionary<string, string> formData)
		{
			var sb = new StringBuilder();
			bool isFirst = true;
			foreach (var data in formData)
			{
				if (isFirst)
				{
					isFirst = false;
					sb.AppendFormat("{0}={1}", data.Key, data.Value);
				}
				else
				{
					sb.AppendFormat("&{0}={1}", data.Key, data.Value);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Works on UTF-8 bytes, keeping ASCII letters, digits, '-', '_', '~', '.', ':' and '/' and
		/// writing every other byte as '%' plus lowercase hex. For example, "é" (bytes C3 A9)
		/// becomes "%c3%a9".
		/// </summary>
		public static string UrlEncode(string url)
		{
			var sb = new StringBuilder();
			var bytes = Encoding.UTF8.GetBytes(url);
			for (var i = 0; i < bytes.Length; i++)
			{
				if ((bytes[i] >= '0' && bytes[i] <= '9') ||
					 (bytes[i] >= 'A' && bytes[i] <= 'Z') ||
					 (bytes[i] >= 'a' && bytes[i] <= 'z') ||
					 (bytes[i] == '-' || bytes[i] == '_' || bytes[i] == '~' || bytes[i] == '.' || bytes[i] == ':') ||
					 (bytes[i] == '/'))
				{
					sb.Append((char)bytes[i]);
				}
				else
				{
					sb.Append("%" + Convert.ToString(bytes[i], 16));
				}
			}
			return sb.ToString();
        }

        public static string GetAppVersion()
        {
            var version = JalleRenConfiguration.AddIn.GetStringValue("Addin_Version");
            if (string.IsNullOrEmpty(version))
                return "1.3.0";
            else
                return version;
        }

        public static bool GetLoginSave()
        {
            var save = JalleRenConfiguration.AddIn.GetStringValue("loginSave");
            bool res;
            // A missing or malformed value is written back as "false", so later reads parse
            // cleanly.
            if (bool.TryParse(save,out res))
            {
                return res;
            }
            else
            {
                JalleRenConfiguration.AddIn.SetValue("loginSave", "false");
                return false;
            }
        }

        public static string GetFileParentName()
        {
            var filePath = ThreadCache.ActivePresentationFullName;
            // DirectoryInfo is used on a file path only to reach Parent, which is the folder
            // containing the presentation; the result is null when there is no parent.
            DirectoryInfo dir = new DirectoryInfo(filePath);
            return dir.Parent?.Name;
        }
    }
}
