/*
 * Reads and writes registry values for the application. It covers a fixed current-user subkey for
 * profile settings and arbitrary current-user paths. It also handles the compatibility-layer
 * values that RemoveAdminPermission deletes and SetRegistryKeyValue later writes back from the
 * returned RegistryInfo list. GetProfileStringRaw goes through a native library, passing paths as
 * UTF-8, zero-terminated buffers in unmanaged memory built by ToNative, and reads the result back
 * with NativeToManaged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 注册表工具类
    /// </summary>
    public class RegistryUtil
    {
        public const string JalleRenServerRegeditName = "JalleRenServer";

        public const string AlneTroRegeditName = "AlneTro";

        public const string JalleRenServerRegisterPath = @"HKEY_CURRENT_USER\SOFTWARE\IxroRia\JalleRenServer\";

        /// <summary>
        /// Current-user subkey used by the profile methods. It must exist (see CreateProfiles)
        /// before they run, since OpenDefaultSubKey otherwise returns null and the call throws
        /// NullReferenceException.
        /// </summary>
        private static string SubKey = @"Software\IxroRia\MIVEVO_Base\Set";

        /// <summary>
        /// 获取SET项
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetProfileString(string keyName)
        {
            // A missing value name gives an empty string.
            var value = OpenDefaultSubKey().GetValue(keyName);
            if (value != null)
            {
                return value.ToString();
            }
            return "";
        }

        /// <summary>
        /// 创建键
        /// </summary>
        public static void CreateProfiles()
        {
            // CreateSubKey opens the key when it already exists, so repeated calls do not fail.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SubKey);
        }

        /// <summary>
        /// 获取键
        /// </summary>
        /// <returns></returns>
        public static Microsoft.Win32.RegistryKey OpenDefaultSubKey()
        {
            // Opened writable so callers can set and delete values; the result is null when the
            // subkey does not exist.
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SubKey, true);
        }

        /// <summary>
        /// 设置SET项
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="val"></param>
        public static void SetProfileString(string keyName, string val)
        {
            OpenDefaultSubKey().SetValue(keyName, val);
        }

        /// <summary>
        ///设置注册表项目
        /// </summary>
        /// <param name="regPath">键值路径</param>
        /// <param name="strKey">要设置的Key名</param>
        /// <param name="strValue">Key名对应的值</param>
        /// <returns>成功/失败</returns>
        public static bool SetRegStringValue(string regPath, string strKey, string strValue)
        {
            try
            {
                // CreateSubKey creates every missing level of regPath. Any exception, such as
                // denied access, becomes false.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regPath))
                {
                    key.SetValue(strKey, strValue, Microsoft.Win32.RegistryValueKind.String);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取注册表项目
        /// </summary>
        /// <param name="regPath">键值路径</param>
        /// <param name="strKey">要获取的Key名</param>
        /// <returns>成功/失败</returns>
        public static object GetRegStringValue(string regPath, string strKey)
        {
            Microsoft.Win32.RegistryKey rsg = null;
            try
            {
                rsg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regPath);
                if (rsg != null)
                {
                    // Returns the raw value object, which is not always a string. Null is returned
                    // when the key or value is missing or an exception is logged. The finally
                    // block closes the key on every path, including this return.
                    return rsg.GetValue(strKey);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return null;
            }
            finally
            {
                if (rsg != null)
                    rsg.Close();
            }
            return null;
        }

        /// <summary>
        /// 添加和更新值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string AddOrUpdate(string key, string value)
        {
            var old = GetProfileString(key);
            // The write is skipped only when the stored value already equals value; either way,
            // the returned string equals value.
            if (string.IsNullOrWhiteSpace(old) || old != value)
            {
                SetProfileString(key, value);
                return value;
            }
            return old;
        }

        /// <summary>
        /// 删除多个字符串键值
        /// </summary>
        /// <param name="strKeys">字符串键值名</param>
        public static void DeleteStringValue(string[] strKeys)
        {
            // A null array is ignored.
            if (strKeys != null)
            {
                foreach (var item in strKeys)
                {
                    // A name that does not exist is skipped, and the key is reopened for each name.
                    OpenDefaultSubKey().DeleteValue(item, false);
                }
            }
        }

        public static string GetRegeditLoginPath(string applicationName)
        {
            // For applicationName "App", this yields the SOFTWARE path ending in "\App\SET". The
            // path names no hive, so callers choose the root.
            return $@"SOFTWARE\IxroRia\" + applicationName + @"\SET";
        }

        /// <summary>
        /// 删除目录的以管理员权限打开
        /// </summary>
        /// <param name="path"></param>
        public static List<RegistryInfo> RemoveAdminPermission(string path)
        {
            // Opens the key writable, deletes each value whose name contains name as a
            // case-sensitive substring, and records the deleted name and value pairs. Returns null
            // when the key does not exist.
            RegistryInfo Remove(Microsoft.Win32.RegistryKey rootRegistryKey, string registryPath, string name)
            {
                using (Microsoft.Win32.RegistryKey registryKey = rootRegistryKey.OpenSubKey(registryPath, true))
                {
                    if (registryKey != null)
                    {
                        RegistryInfo registryInfo = new RegistryInfo()
                        {
                            RootRegistryKey = rootRegistryKey,
                            RegistryPath = registryPath,
                            KeyValues = new Dictionary<string, object>(),
                        };
                        var keyNames = registryKey.GetValueNames();
                        foreach (var keyName in keyNames)
                        {
                            if (keyName.Contains(name))
                            {
                                // The value is read before deletion so that SetRegistryKeyValue
                                // can restore it later.
                                var keyValue = registryKey.GetValue(keyName);
                                registryKey.DeleteValue(keyName);
                                registryInfo.KeyValues.Add(keyName, keyValue);
                            }
                        }
                        return registryInfo;
                    }
                }
                return null;
            }
            // Each (root, path) pair is swept with the same name, so adding pairs widens what is
            // removed and returned.
            var registres = new List<(Microsoft.Win32.RegistryKey, string)>()
            {
                /* key: HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers
                 *      [path]	REG_SZ^RUNASADMIN
                 * */ 
                (Microsoft.Win32.Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers"),
            };
            var result = new List<RegistryInfo>();
            foreach (var item in registres)
            {
                var info = Remove(item.Item1, item.Item2, path);
                if (info != null)
                {
                    // Only keys that actually lost values are returned, so an empty list means
                    // nothing was removed.
                    if (info.KeyValues.Count > 0)
                    {
                        result.Add(info);
                    }
                }
                 
            }
            return result;
        }

        /// <summary>
        /// Writes back pairs produced by RemoveAdminPermission to the same root and path. Keys that
        /// no longer exist are skipped, and SetValue picks the value kind from each object's
        /// runtime type.
        /// </summary>
        public static void SetRegistryKeyValue(List<RegistryInfo> registryInfos)
        {
            foreach (var registryInfo in registryInfos)
            {
                using (Microsoft.Win32.RegistryKey registryKey = registryInfo.RootRegistryKey.OpenSubKey(registryInfo.RegistryPath, true))
                {
                    if (registryKey != null)
                    {
                        foreach (var keyValue in registryInfo.KeyValues)
                        {
                            registryKey.SetValue(keyValue.Key, keyValue.Value);
                        }
                    }
                }
            }

        }

        public static object GetRegistrySubKeyValue(Microsoft.Win32.RegistryKey registryKey, string subKey, string name)
        {
            // Returns null for a null root, a blank subKey or a null name. An empty name is
            // allowed and reads the key's default value.
            if (registryKey == null || subKey == null || string.IsNullOrWhiteSpace(subKey) || name == null)
            {
                return null;
            }

            using (Microsoft.Win32.RegistryKey appPath = registryKey.OpenSubKey(subKey))
            {
                // Null when the subkey does not exist or has no value by that name.
                return appPath?.GetValue(name);
            }
        }

        /// <summary>
        /// 获取 JalleRenServer 指定名字的注册表信息
        /// </summary>
        /// <param name="appName">应用名字</param>
        /// <param name="keyName">参数名</param>
        /// <returns>成功/失败</returns>
        public static string GetJalleRenServerProfileString(string appName, string keyName)
        {
            // The path passed on starts with the hive name as text, because
            // JalleRenServerRegisterPath begins with it, followed by appName.
            return GetProfileStringRaw(JalleRenServerRegisterPath + appName, keyName);
        }

        /// <summary>
        /// C++ dll
        /// </summary>
        /// <param name="appPath"></param>
        /// <param name="keyName"></param>
        /// <param name="outVal"></param>
        /// <returns></returns>
        [DllImport("flyover_ecutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetRegString(IntPtr appPath, IntPtr keyName, IntPtr outVal);

        public static string GetProfileStringRaw(string regPath, string keyName)
        {
            string str = null;
            // Output buffer of 1024 * 2 = 2048 bytes for the native call to fill. A return of 0 is
            // treated as success, and the buffer is then read as UTF-8 up to its first zero byte.
            IntPtr outNative = Marshal.AllocHGlobal(1024 * 2);
            IntPtr regPathNative = ToNative(regPath);
            IntPtr keyNameNative = ToNative(keyName);
            if (GetRegString(regPathNative, keyNameNative, outNative) == 0)
            {
                str = NativeToManaged(outNative);
            }
            // All three unmanaged blocks are freed after the string has been copied into managed
            // memory. Null is returned when the native call does not report 0.
            Marshal.FreeHGlobal(outNative);
            Marshal.FreeHGlobal(regPathNative);
            Marshal.FreeHGlobal(keyNameNative);
            return str;
        }

        public static IntPtr ToNative(string str)
        {
            // Encodes as UTF-8 and appends a terminating zero, so "ab" becomes three bytes: 0x61
            // 0x62 0x00. The caller owns the returned block and frees it with Marshal.FreeHGlobal.
            // A null string throws ArgumentNullException from GetBytes.
            byte[] tmp = Encoding.UTF8.GetBytes(str);
            byte[] outBuf = new byte[tmp.Length + 1];
            outBuf[tmp.Length] = 0;
            tmp.CopyTo(outBuf, 0);
            return ToNative(outBuf);
        }

        public static IntPtr ToNative(byte[] byteArray)
        {
            // Null gives IntPtr.Zero with no allocation. Otherwise exactly byteArray.Length bytes
            // are copied, with no terminator added here.
            if (byteArray == null)
            {
                return IntPtr.Zero;
            }
            IntPtr nativeArray = Marshal.AllocHGlobal(byteArray.Length);
            Marshal.Copy(byteArray, 0, nativeArray, byteArray.Length);
            return nativeArray;
        }

        /// <summary>
        /// 将指针指针转换为字符串
        /// </summary>
        /// <param name="pNative"></param>
        /// <param name="utf8"></param>
        /// <returns></returns>
        public static string NativeToManaged(IntPtr pNative, bool utf8 = true)
        {
            // A zero pointer gives an empty string.
            if (pNative == IntPtr.Zero)
            {
                return "";
            }
            List<byte> b = new List<byte>();
            if (utf8)
            {
                // Reads single bytes until the first zero and decodes them as UTF-8. There is no
                // length limit, so the memory must be zero-terminated.
                int offset = 0;
                while (true)
                {
                    byte current = Marshal.ReadByte(pNative, offset);
                    if (current == 0)
                    {
                        break;
                    }
                    b.Add(current);
                    offset++;
                }
                return Encoding.UTF8.GetString(b.ToArray(), 0, b.Count);
            }
            // UTF-16 branch: reads 2-byte units until a zero unit. BitConverter returns them in
            // machine byte order, which on little-endian Windows matches Encoding.Unicode, so 'A'
            // read as 65 becomes the bytes 0x41 0x00.
            int offset1 = 0;
            while (true)
            {
                short current1 = Marshal.ReadInt16(pNative, offset1);
                if (current1 == 0)
                {
                    break;
                }
                b.AddRange(BitConverter.GetBytes(current1));
                offset1 += 2;
            }
            return Encoding.Unicode.GetString(b.ToArray(), 0, b.Count);
        }
    }

    /// <summary>
    /// Record of removed registry values: the root key, the subkey path under it, and the deleted
    /// name and value pairs. RemoveAdminPermission produces it and SetRegistryKeyValue consumes it.
    /// </summary>
    public class RegistryInfo
    {
        public Microsoft.Win32.RegistryKey RootRegistryKey { get; set; }

        public string RegistryPath { get; set; }

        public Dictionary<string, object> KeyValues { get; set; }
    }
}
