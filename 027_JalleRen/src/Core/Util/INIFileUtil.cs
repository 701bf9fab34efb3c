/*
 * Reads, writes and deletes INI entries through the Win32 private-profile functions. A reserved
 * marker string stands in for a null default, so ReadIni can return null for a missing key.
 * WriteIni refuses that marker, so a stored value is never mistaken for it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// INI文件访问类
    /// </summary>
    public static class INIFileUtil
    {
        //Ini文件中键的null值用特殊字符代替
        private const string ININullString = @"@#%&*JalleRen_INI_Null_String";
        /// <summary>
        /// These calls treat a null key or value as a delete request, which DeleteSection and
        /// DeleteKey rely on.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);
        [DllImport("Kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern bool GetPrivateProfileString(string section, string key, string defValue, StringBuilder retvalue, int size, string filePath);

        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="section">段落Eg:[段落1]</param>
        /// <param name="key">键</param>
        /// <param name="defValue">默认值</param>
        /// <param name="filePath">INI文件路径</param>
        /// <returns>成功:返回实际值 失败:返回默认值</returns>
        public static string ReadIni(string section, string key, string defValue, string filePath)
        {
            // A value longer than the 4096-character buffer comes back truncated.
            StringBuilder readStr = new StringBuilder(4096);
            // Without the marker, a missing key would read as an empty string, the same as a key
            // stored with an empty value.
            if (defValue == null)
                defValue = ININullString;
            GetPrivateProfileString(section, key, defValue, readStr, 4096, filePath);
            var output = readStr.ToString();
            // For example, ReadIni("S", "K", null, path) on a file without K returns null, while a
            // defValue of "0" returns "0".
            return output == ININullString ? null : output;
        }

        /// <summary>
        /// 写ini文件
        /// </summary>
        /// <param name="section">段落Eg:[段落1]</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <param name="filePath">INI文件路径</param>
        /// <returns>成功:返回true 失败:返回False</returns>
        public static bool WriteIni(string section, string key, string value, string filePath)
        {
            // Keeps the marker out of the file, so ReadIni never turns a real stored value into
            // null.
            if (value == ININullString)
                throw new ArgumentException("@#%&*JalleRen_INI_Null_String为保留标识符，不允许使用此字符串");
            return WritePrivateProfileString(section, key, value, filePath);
        }

        /// <summary>
        /// 删除ini文件某段
        /// </summary>
        /// <param name="section"></param>
        /// <param name="filePath"></param>
        public static bool DeleteSection(string section, string filePath)
        {
            // A null key removes the whole section with all its keys.
            return WritePrivateProfileString(section, null, null, filePath);
        }

        /// <summary>
        /// 删除ini文件某段某键
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="filePath"></param>
        public static bool DeleteKey(string section, string key, string filePath)
        {
            // A null value removes just this key.
            return WritePrivateProfileString(section, key, null, filePath);
        }
    }
}
