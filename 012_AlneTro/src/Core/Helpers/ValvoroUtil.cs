/*
 * Collection of static helpers. They read and write registry strings, partly through the native
 * flyover_ecutil library and partly through Microsoft.Win32, and move strings to and from
 * unmanaged memory. They also send HTTP requests through one shared HttpClient or a one-off
 * HttpWebRequest, and handle timestamps, JSON lookups, URL encoding, file names and version
 * comparison. The static constructor initializes the native library and the counter frequency that
 * native reads and gettime rely on; the runtime runs it on first use of the class. HttpClientPost,
 * HttpClientGet and GetFromUrlAsync log failures and return null, while GetFromUrl logs and
 * rethrows a WebException.
 */
using JalleRen.Core.Extensions;
using JalleRen.IPC.Model;
using AlneTro.Core;
using AlneTro.IPC;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace AlneTro.Core.Helpers
{
    public class ValvoroUtil
    {
        /// <summary>
        /// Static field initializers run before this body, so httpClient already exists when its
        /// default headers and the 10-second timeout are set. These settings apply to every request
        /// sent through it.
        /// </summary>
        static ValvoroUtil()
        {
            Console.WriteLine("InitECUtil");
            InitECUtil();
            QueryPerformanceFrequency(out cpuFreq);
            httpClient.DefaultRequestHeaders.Add("client-type", "beike");
            httpClient.DefaultRequestHeaders.Add("client-info", "APP_PREPARE_LESSON_PC");
            httpClient.DefaultRequestHeaders.Add("user-agent", "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko");
            httpClient.Timeout = TimeSpan.FromMilliseconds(DEFAULT_TIMEOUT);
        }

        private static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Native entry points. GetRegString receives zero-terminated UTF-8 path and key buffers
        /// plus an output buffer, and its return value 0 is treated as success.
        /// </summary>
        [DllImport("flyover_ecutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitECUtil")]
        static extern void InitECUtil();
        [DllImport("flyover_ecutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReleaseECUtil")]
        static extern void ReleaseECUtil();
        [DllImport("flyover_ecutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetRegString")]
        static extern int GetRegString(IntPtr appPath, IntPtr keyName, IntPtr outVal);

        /// <summary>
        /// Runs when an instance of the class is finalized and calls the native release routine.
        /// </summary>
        ~ValvoroUtil()
        {
            Console.WriteLine("ReleaseECUtil");
            ReleaseECUtil();
        }

        /// <summary>
        /// Used together by gettime for a high-resolution millisecond clock.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private extern static bool QueryPerformanceCounter(out long performanceCount);
        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        private extern static bool QueryPerformanceFrequency(out long frequency);

        public const int LocalViewFolderPort = 27888;
        public const int LocalCacheFolderPort = 27272;
        /// <summary>
        /// 10 * 1000 ms is 10 seconds; this is also the default for the timeout parameters.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 10 * 1000;
        private static long cpuFreq;
        /// <summary>
        /// Key under HKEY_CURRENT_USER used by CreateProfiles, OpenDefaultSubKey and
        /// SetProfileString.
        /// </summary>
        private static string _SubKey = "Software\\ValvoroSoft\\AlneTro\\Set";
        private const string regPrefix = "HKEY_CURRENT_USER\\SOFTWARE\\";

        /// <summary>
        /// Prefixes the hive and product path. appName "Set" gives
        /// HKEY_CURRENT_USER\SOFTWARE\ValvoroSoft\AlneTro\Set, the same key _SubKey names, since
        /// registry names ignore case.
        /// </summary>
        public static string GetProfileString(string appName, string keyName)
        {
            return GetProfileStringRaw("HKEY_CURRENT_USER\\SOFTWARE\\ValvoroSoft\\AlneTro\\" + appName, keyName);
        }

        public static string GetProfileStringRaw(string regPath, string keyName)
        {
            string str = null;
            // A 2048-byte output buffer is handed to native code. A nonzero return leaves str
            // null, and the buffer is freed in both cases.
            IntPtr val = System.Runtime.InteropServices.Marshal.AllocHGlobal(2048);
            if (GetRegString(ToNative(regPath), ToNative(keyName), val) == 0)
            {
                str = NativeToManaged(val);
            }
            System.Runtime.InteropServices.Marshal.FreeHGlobal(val);
            return str;
        }


        /// <summary>
        /// Copies the bytes into newly allocated unmanaged memory that the caller owns and must
        /// release with Marshal.FreeHGlobal. Null input gives IntPtr.Zero without allocating.
        /// </summary>
        public static IntPtr ToNative(byte[] byteArray)
        {
            if (byteArray == null)
            {
                return IntPtr.Zero;
            }

            IntPtr unmanagedPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(byteArray.Length);
            System.Runtime.InteropServices.Marshal.Copy(byteArray, 0, unmanagedPointer, byteArray.Length);

            return unmanagedPointer;
        }

        /// <summary>
        /// Encodes as UTF-8 and appends one zero byte so native code can find the end; "ab" becomes
        /// 61 62 00. A null string throws from Encoding.GetBytes.
        /// </summary>
        public static IntPtr ToNative(string str)
        {
            byte[] origin = Encoding.UTF8.GetBytes(str);
            byte[] array = new byte[origin.Length + 1];
            array[origin.Length] = 0;
            origin.CopyTo(array, 0);
            return ToNative(array);
        }

        /// <summary>
        /// CreateSubKey opens the key when it already exists, so repeated calls are harmless. It
        /// must have run once before SetProfileString, which opens the key but never creates it.
        /// </summary>
        public static void CreateProfiles()
        {
            RegistryKey localKey = Registry.CurrentUser;
            localKey.CreateSubKey(_SubKey);
        }
        public static RegistryKey OpenDefaultSubKey()
        {
            // Opens the key for writing and returns null when it does not exist.
            return Registry.CurrentUser.OpenSubKey(_SubKey, true);
        }

        /// <summary>
        /// If the key is missing, OpenDefaultSubKey returns null and this call throws
        /// NullReferenceException.
        /// </summary>
        public static void SetProfileString(string keyName, string val)
        {
            //写入子项
            OpenDefaultSubKey().SetValue(keyName, val);
        }



        /// <summary>
        /// regPath is relative to HKEY_CURRENT_USER and is created if missing. Any exception, such
        /// as denied access, is swallowed and reported as false.
        /// </summary>
        public static bool SetRegStringValue(string regPath, string strKey, string strValue)
        {
            try
            {
                RegistryKey subKey = Registry.CurrentUser.CreateSubKey(regPath);
                subKey.SetValue(strKey, strValue, RegistryValueKind.String);
                subKey.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Reads a zero-terminated string from unmanaged memory, and IntPtr.Zero gives an empty
        /// string. In UTF-8 mode, bytes are collected up to the first 0 byte. Otherwise, 16-bit
        /// units are collected up to the first 0 unit and decoded as UTF-16 little-endian.
        /// </summary>
        public static string NativeToManaged(IntPtr pNative, bool utf8 = true)
        {
            if (pNative == IntPtr.Zero)
            {
                return "";
            }
            var buffer = new List<byte>();
            var offset = 0;
            if (utf8)
            {
                while (true)
                {
                    byte val = System.Runtime.InteropServices.Marshal.ReadByte(pNative, offset);
                    if (val == 0) break;
                    buffer.Add(val);
                    offset++;
                }

                return Encoding.UTF8.GetString(buffer.ToArray(), 0, buffer.Count);
            }

            while (true)
            {
                short val = System.Runtime.InteropServices.Marshal.ReadInt16(pNative, offset);
                if (val == 0) break;
                // BitConverter uses the machine's byte order, which matches Encoding.Unicode on
                // little-endian Windows.
                buffer.AddRange(BitConverter.GetBytes(val));
                offset += 2;
            }
            return Encoding.Unicode.GetString(buffer.ToArray(), 0, buffer.Count);
        }

        //转换时间格式
        public static DateTime GetTimeFromtimeStamp(long timeStamp) //时间戳
        {
            // Treats timeStamp as milliseconds after the Unix epoch shifted by the current time
            // zone, the same unit GetTimeStamp produces.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return startTime.AddMilliseconds(timeStamp);
        }

        //获取时间戳
        public static Int64 GetTimeStamp()
        {
            // Milliseconds since the Unix epoch in UTC, rounded to a whole number.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
        }

        public static double gettime()
        {
            long time;
            QueryPerformanceCounter(out time);
            // Counter ticks times 1000, divided by the ticks per second read in the static
            // constructor. 30,000,000 ticks at 10,000,000 per second give 3000 ms. Only the
            // difference between two calls is meaningful.
            return (time * 1000.0) / cpuFreq;
        }

       
        /// <summary>
        /// HttpClient POST请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="datas"></param>
        /// <param name="parm">是否把参数添加到url上，(默认采用接口统一方式 FALSE 把参数放在 body中)</param>
        /// <param name="ensureSuccess"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task<string> HttpClientPost(string url, Dictionary<string, string> datas, bool parm = false, bool ensureSuccess = false, int timeout = DEFAULT_TIMEOUT)
        {
            string requestUrl = url;
            // With parm true and at least one pair, the pairs go in the query string and the POST
            // has no body. With parm false they are sent as an x-www-form-urlencoded body. Pairs
            // are joined as given by GetWebStyleFormData, without encoding.
            if (parm && datas.Any())
            {
                requestUrl = $"{url}?{GetWebStyleFormData(datas)}";
            }
            HttpContent httpContent = null;
            if (!parm)
            {
                httpContent = new ByteArrayContent(Encoding.UTF8.GetBytes(GetWebStyleFormData(datas)))
                {
                    Headers =
                    {
                        ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded")
                    }
                };

            }
            try
            {
                var response = await httpClient.PostAsync(requestUrl, httpContent).ConfigureAwait(false);
                // When ensureSuccess is true, a non-2xx status throws and the catch below returns
                // null. When it is false, an error response body is returned like any other.
                if(ensureSuccess)
                {
                    response.EnsureSuccessStatusCode();
                }
               
                return response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                // Timeouts, network errors and status failures are all logged and mapped to null,
                // so callers must check for null.
                App.Log.Error(url, ex);
                Console.WriteLine(url + " " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// HttpClient Get请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="datas"></param>
        /// <param name="ensureSuccess"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task<string> HttpClientGet(string url, Dictionary<string, string> datas, bool ensureSuccess = false, int timeout = DEFAULT_TIMEOUT)
        {
            string requestUrl = url;
            // A null or empty dictionary leaves the URL unchanged.
            if (datas != null && datas.Any())
            {
                requestUrl = $"{url}?{GetWebStyleFormData(datas)}";
            }
           
            try
            {
                var response = await httpClient.GetAsync(requestUrl).ConfigureAwait(false);
                if (ensureSuccess)
                {
                    response.EnsureSuccessStatusCode();
                }

                return response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                App.Log.Error(url, ex);
                Console.WriteLine(url +" "+ ex.Message);               
                return null;
            }
        }


        /// <summary>
        /// Joins pairs as key=value with &amp; between them in dictionary enumeration order. {a:1,
        /// b:2} gives "a=1&amp;b=2", and an empty dictionary gives an empty string.
        /// </summary>
        public static string GetWebStyleFormData(Dictionary<string, string> formData)
        {
            var cnt = new StringBuilder();
            var first = true;
            foreach (var data in formData)
            {
                if (first)
                {
                    first = false;
                    cnt.AppendFormat("{0}={1}", data.Key, data.Value);
                }
                else
                {
                    cnt.AppendFormat("&{0}={1}", data.Key, data.Value);
                }
            }
            return cnt.ToString();
        }
    
        public static async Task<string> PostToUrlAsync(string url, Dictionary<string, string> datas, bool parm = false, int timeout = DEFAULT_TIMEOUT)
        {
            // Always passes ensureSuccess true, so a non-success status yields null rather than
            // the error body.
            var result = await HttpClientPost(url, datas, parm, true, timeout).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Runs synchronously despite its name: it blocks on the task's Result, and failures are
        /// caught below and returned as null. A non-null but empty formData still appends a
        /// trailing "?".
        /// </summary>
        public static string GetFromUrlAsync(string url, Dictionary<string, string> formData, string userAgent = null, int timeout = DEFAULT_TIMEOUT)
        {
            try
            {
                if (formData != null)
                {
                    url = url + "?" + GetWebStyleFormData(formData);
                }
                var result = httpClient.GetStringAsync(url);
                return result.Result;
            }
            catch (Exception ex)
            {
                App.Log.Error(url, ex);
                Console.WriteLine(string.Format("GetFromUrl，url：{0}，formData：{1}，timeout：{2}", url, formData.ConvertToString(), timeout) + ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns defVal when jo is null, the key is absent or the value is JSON null; otherwise
        /// the token is converted to a string.
        /// </summary>
        public static string GetJsonString(JObject jo, string keyName, string defVal = "")
        {
            if (IsJsonContains(jo, keyName))
            {
                var ret = jo[keyName].ToObject<string>();
                if (ret == null)
                    ret = defVal;
                return ret;
            }
            return defVal;
        }

        public static bool IsJsonContains(JObject jo, string keyName)
        {
            if (jo == null)
                return false;
            if (jo.Property(keyName) == null || jo.Property(keyName).ToString() == "")
                return false;
            return true;
        }

        /// <summary>
        /// Replaces each of the nine characters Windows rejects in file names with a space, so
        /// "a/b:c" becomes "a b c". Null or empty input is returned as is.
        /// </summary>
        public static string GetFileNameByTitle(string title)
        {
            if (string.IsNullOrEmpty(title)) return title;
            return title.Replace("\\", " ").Replace("/", " ").Replace(":", " ")
                .Replace("*", " ").Replace("?", " ").Replace("\"", " ")
                .Replace("<", " ").Replace(">", " ").Replace("|", " ");
        }

        /// <summary>
        /// Without a name, returns the FileUtil.MyDocuments folder itself; with "Logs", returns
        /// that folder plus \Logs. The folder is created when absent, so the returned path exists.
        /// </summary>
        public static string GetAlneTroDir(string name = "")
        {
            string str = JalleRen.Core.Util.FileUtil.MyDocuments;
            string path = string.IsNullOrEmpty(name) ? str : str + @"\" + name;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }

        public static string UrlEncode(string url)
        {
            StringBuilder builder = new StringBuilder();
            byte[] asc_arr = Encoding.UTF8.GetBytes(url);
            for (int i = 0; i < asc_arr.Length; i++)
            {
                if ((asc_arr[i] >= '0' && asc_arr[i] <= '9') ||
                    (asc_arr[i] >= 'a' && asc_arr[i] <= 'z') ||
                    (asc_arr[i] >= 'A' && asc_arr[i] <= 'Z') ||
                    asc_arr[i] == '-' || asc_arr[i] == '_' ||
                    asc_arr[i] == '.' || asc_arr[i] == '~' ||
                    asc_arr[i] == ':' || asc_arr[i] == '/')
                {
                    builder.Append((char)asc_arr[i]);
                }
                else
                {
                    builder.Append('%' + Convert.ToString(asc_arr[i], 16));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns true only when webVer is strictly newer; empty or unparsable input gives false.
        /// Components compare as numbers, so "1.2.10" is newer than "1.2.9".
        /// </summary>
        public static bool CompareVersion(string webVer,string fileVer)
        {
            try
            {
                if (string.IsNullOrEmpty(webVer) || string.IsNullOrEmpty(fileVer))
                {
                    return false;
                }
                Version v2 = new Version(webVer);
                Version v1 = new Version(fileVer);
                if (v2 > v1)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Uses its own HttpWebRequest, so the shared client's headers do not apply, and the
        /// timeout parameter sets the request timeout. Non-success statuses make GetResponse throw
        /// a WebException, which is logged and rethrown. A response without a stream yields an
        /// empty string.
        /// </summary>
        public static string GetFromUrl(string url, Dictionary<string, string> formData, int timeout = DEFAULT_TIMEOUT)
        {
            try
            {
                if (formData != null)
                {
                    url = url + "?" + GetWebStyleFormData(formData);
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Headers.Add("client-info", "wpf");
                request.Method = "GET";
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko";
                request.Timeout = timeout;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string content = "";
                if (response?.GetResponseStream() != null)
                {
                    using(StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        content = sr.ReadToEnd();
                    }
                }
                return content;
            }
            catch (WebException ex)
            {

                App.Log.Debug(string.Format("GetFromUrl，url：{0}，formData：{1}，timeout：{2}", url, formData.ConvertToString(), timeout) + ex.Message,ex);
                throw ex;
            }
        }
    }
}
