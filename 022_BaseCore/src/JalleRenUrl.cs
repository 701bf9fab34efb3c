/*
 * Resolves the server and local web addresses the client uses, reading each through the native
 * GetRegString export under a fixed HKEY_CURRENT_USER\SOFTWARE path prefix. When the export fails
 * or the value is blank, a built-in default is used instead. The API and lecture base URLs are
 * kept in static fields after the first lookup. The web hosts are read again on every call.
 * BuildAbstractUrl appends a relative path to whichever base matches the client source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using BaseCore.Enums;
using BaseCore.Util;

namespace BaseCore
{
    public class JalleRenUrl
    {
        // JalleRen接口地址

        # region JalleRen页面地址
        public static readonly string ClassLocalPageRoute = "/vue-jalleren";
        public static readonly string LectureLocalPageRoute = "/vue-easy-beike";
        /// <summary>
        /// Loopback origin on the port from NginxUtil.WEB_PORT; a page route is appended to it when
        /// no WebHost value is configured.
        /// </summary>
        public static readonly string LocalPageHost = $"http://127.0.0.1:{NginxUtil.WEB_PORT}";
        #endregion
        private const string RegPrefix = @"HKEY_CURRENT_USER\SOFTWARE\IxroRia\";
        /// <summary>
        /// Receives the path and key as null-terminated UTF-8 buffers and writes its result into
        /// outVal; GetProfileStringRaw treats a return of 0 as success.
        /// </summary>
        [DllImport("flyover_ecutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetRegString(IntPtr appPath, IntPtr keyName, IntPtr outVal);

        private const string DefaultApiUrl = "https://www.api-portal.example";
        private const string DefaultLectureUrl = "https://lecture.api-portal.example";
        /// <summary>
        /// Cache for ApiUrl; once it holds a non-blank value, reads return it without another
        /// native lookup.
        /// </summary>
        private static string apiUrl;
        public static string ApiUrl
        {
            get
            {
                // GetApiUrl never returns blank because it falls back to the default, so normally
                // only the first read performs the lookup.
                if (!string.IsNullOrWhiteSpace(apiUrl))
                {
                    return apiUrl;
                }

                apiUrl = JalleRenUrl.GetApiUrl();
                return apiUrl;
            }
        }

        private static string lectureUrl;
        public static string LectureUrl
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(lectureUrl))
                {
                    return lectureUrl;
                }

                lectureUrl = JalleRenUrl.GetLectureUrl();
                return lectureUrl;
            }
        }

        /// <summary>
        /// Unlike ApiUrl and LectureUrl, this is not cached, so each read queries the configured
        /// value again.
        /// </summary>
        public static string LectureLocalWebUrl
        {
            get
            {
                return JalleRenUrl.GetLectureWebHost();
            }
        }

        public static string GetApiUrl()
        {
            // GetProfileString returns null when the native call fails, so a failure and an empty
            // or whitespace value both fall through to the default.
            var retApiUrl = GetProfileString("JalleRenServer\\SET", "MIVEVO_API");
            if (string.IsNullOrWhiteSpace(retApiUrl))
            {
                retApiUrl = DefaultApiUrl;
            }

            return retApiUrl;
        }

        public static string GetClassWebHost()
        {
            var webHost = GetProfileString("JalleRenServer\\SET", "WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                // With nothing configured, this is LocalPageHost followed by /vue-jalleren.
                webHost = $"{LocalPageHost}{ClassLocalPageRoute}";
            }

            return webHost;
        }

        private static string GetLectureUrl()
        {
            // Lecture settings come from the AlneTro\SET section rather than JalleRenServer\SET.
            var licenseUrl = GetProfileString("AlneTro\\SET", "Lecture");
            if (string.IsNullOrWhiteSpace(licenseUrl))
            {
                licenseUrl = DefaultLectureUrl;
            }

            return licenseUrl;
        }

        private static string GetLectureWebHost()
        {
            var webHost = GetProfileString("AlneTro\\SET", "WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                webHost = $"{LocalPageHost}{LectureLocalPageRoute}";
            }

            return webHost;
        }

        // 下面是读配置文件的代码
        private static IntPtr ToNative(string str)
        {
            var byteArray = Encoding.UTF8.GetBytes(str);
            // 最后一个字符用 C格式的 \0结尾
            var byteArrayWithCFormat = new byte[byteArray.Length + 1];
            // A new byte array is already zeroed, so this only makes the terminator explicit; for
            // example, "SET" encodes to 3 bytes and is sent as 4, with index 3 set to 0.
            byteArrayWithCFormat[byteArray.Length] = 0;
            byteArray.CopyTo(byteArrayWithCFormat, 0);

            return ToNative(byteArrayWithCFormat);
        }

        /// <summary>
        /// Returns unmanaged memory that the caller must release with Marshal.FreeHGlobal, as
        /// GetProfileStringRaw does; a null array yields IntPtr.Zero.
        /// </summary>
        private static IntPtr ToNative(byte[] byteArray)
        {
            if (byteArray == null)
            {
                return IntPtr.Zero;
            }

            var iLen = byteArray.Length;
            var pNative = Marshal.AllocHGlobal(iLen);
            Marshal.Copy(byteArray, 0, pNative, iLen);
            return pNative;
        }

        /// <summary>
        /// Copies a null-terminated string out of unmanaged memory, reading it as UTF-8 or, when
        /// utf8 is false, as 16-bit UTF-16 units; a zero pointer gives an empty string.
        /// </summary>
        private static string NativeToManaged(IntPtr pNative, bool utf8 = true)
        {
            if (pNative == IntPtr.Zero)
            {
                return "";
            }

            List<byte> lstByte = new List<byte>();
            if (utf8)
            {
                int i = 0;
                while (true)
                {
                    byte btTemp = Marshal.ReadByte(pNative, i);
                    if (btTemp == 0)
                    {
                        break;
                    }
                    lstByte.Add(btTemp);
                    i += 1;
                }
                return Encoding.UTF8.GetString(lstByte.ToArray(), 0, lstByte.Count);
            }

            int j = 0;
            while (true)
            {
                // The loop stops on a 16-bit zero unit, and the offset advances 2 bytes per unit.
                short btTemp = Marshal.ReadInt16(pNative, j);
                if (btTemp == 0)
                {
                    break;
                }
                lstByte.AddRange(BitConverter.GetBytes(btTemp));
                j += 2;
            }
            return Encoding.Unicode.GetString(lstByte.ToArray(), 0, lstByte.Count);
        }

        public static string GetProfileString(string appName, string keyName)
        {
            // For example, "JalleRenServer\\SET" becomes
            // HKEY_CURRENT_USER\SOFTWARE\IxroRia\JalleRenServer\SET.
            return GetProfileStringRaw($"{RegPrefix + appName}", keyName);
        }

        private static string GetProfileStringRaw(string regPath, string keyName)
        {
            string outVal = null;
            // A 2048-byte output buffer for the native call; its contents are read only when the
            // call returns 0.
            IntPtr intPtrOutVal = Marshal.AllocHGlobal(2048);
            IntPtr intPtrRegPath = ToNative(regPath);
            IntPtr intPtrKeyName = ToNative(keyName);
            if (0 == GetRegString(intPtrRegPath, intPtrKeyName, intPtrOutVal))
            {
                outVal = NativeToManaged(intPtrOutVal, true);
            }
            // All three buffers are freed whether or not the call succeeded; NativeToManaged has
            // already copied any text into a managed string.
            Marshal.FreeHGlobal(intPtrKeyName);
            Marshal.FreeHGlobal(intPtrRegPath);
            Marshal.FreeHGlobal(intPtrOutVal);

            // Null signals failure; callers test the result with IsNullOrWhiteSpace.
            return outVal;
        }

        /// <summary>
        /// Plain concatenation with no slash handling: for example, JALLEREN with "/x" gives ApiUrl
        /// + "/x". Any other source yields an empty string.
        /// </summary>
        public static string BuildAbstractUrl(ClientSource source, string relativeUrl)
        {
            switch (source)
            {
                case ClientSource.LECTURE_LAUNCHER:
                    return LectureUrl + relativeUrl;
                case ClientSource.JALLEREN:
                    return ApiUrl + relativeUrl;
                default:
                    return "";
            }
        }
    }
}
