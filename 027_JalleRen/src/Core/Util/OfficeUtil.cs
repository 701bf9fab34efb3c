/*
 * Locates office applications through the registry. It reads executable paths from App Paths keys
 * under the local machine, and an install root under the current user that GetWpsAppPath turns
 * into an executable path. It also parses a development version from an install folder name and
 * maps it to a product number through the versions table. Each lookup returns null when the key,
 * value or file is missing.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 办公辅助工具
    /// </summary>
    public static class OfficeUtil
    {
        private const string PowerpointRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\powerpnt.exe";

        private const string WordRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\winword.exe";

        private const string WppRegistryPath = @"SOFTWARE\Kingsoft\Office\6.0\Common";

        /// <summary>
        /// Keys are development version numbers; an unlisted one, such as 13, gives null from
        /// DevelopVersionToProductVersion.
        /// </summary>
        private static Dictionary<int, int> versions = new Dictionary<int, int>()
        {
            {11,2003 },
            {12,2007 },
            {14,2010 },
            {15,2013 },
            {16,2016 },
        };

        /// <summary>
        /// 获取powerpoint产品版本号,返回null表示没有安装
        /// </summary>
        /// <returns></returns>
        public static int? GetPowerPointProductVersion()
        {
            var developVersion = GetPowerPointDevelopVersion();
            if (!developVersion.HasValue)
            {
                return null;
            }

            return DevelopVersionToProductVersion(developVersion.Value);
        }

        /// <summary>
        /// 获取powerpoint开发版本号,返回null表示没有安装
        /// </summary>
        /// <returns></returns>
        public static int? GetPowerPointDevelopVersion()
        {
            using (var powerpointkeyRing = Registry.LocalMachine.OpenSubKey(PowerpointRegistryPath))
            {
                // The trailing backslash is trimmed so that the last segment below is the folder
                // name, not an empty string.
                string installPath = powerpointkeyRing?.GetValue("Path")?.ToString().TrimEnd('\\'); //"C:\Program Files (x86)\Microsoft Office\Office14";

                // For a Path ending in "\Office14", the last segment "Office14" becomes
                // "office14", then "14", and parses to 14. A missing key or value gives a null
                // path, TryParse of null fails, and null is returned.
                if (int.TryParse(installPath?.Substring(installPath.LastIndexOf("\\") + 1).ToLower().Replace("office", string.Empty), out int version))
                {
                    return version;
                }
                return null;
            }
        }

        /// <summary>
        /// 开发版本号转换产品版本号
        /// </summary>
        /// <param name="developVersion"></param>
        /// <returns></returns>
        public static int? DevelopVersionToProductVersion(int developVersion)
        {
            if (versions.TryGetValue(developVersion, out var result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 获取Powerpoint文件的绝对路径
        /// </summary>
        /// <returns></returns>
        public static string GetPowerPointPath()
        {
            // An empty value name reads the key's default value, which under App Paths holds the
            // executable's full path.
            return RegistryUtil.GetRegistrySubKeyValue(Registry.LocalMachine, PowerpointRegistryPath, "")?.ToString();
        }

        /// <summary>
        /// 获取WPS的安装目录
        /// </summary>
        /// <returns></returns>
        public static string GetWPSPath()
        {
            // Reads InstallRoot from the current user's hive, not from the local machine.
            return RegistryUtil.GetRegistrySubKeyValue(Registry.CurrentUser, WppRegistryPath, "InstallRoot")?.ToString();
        }

        /// <summary>
        /// 获取Word文件的绝对路径
        /// </summary>
        /// <returns></returns>
        public static string GetWordPath()
        {
            return RegistryUtil.GetRegistrySubKeyValue(Registry.LocalMachine, WordRegistryPath, "")?.ToString();
        }

        /// <summary>
        /// 获取WPS程序（安装目录下的wps.exe）的绝对路径,返回null表示没有安装
        /// </summary>
        /// <returns></returns>
        public static string GetWpsAppPath()
        {
            var installRoot = GetWPSPath();
            if (string.IsNullOrEmpty(installRoot))
            {
                return null;
            }
            var appPath = Path.Combine(installRoot, "wps.exe");
            // Null both when no install root is registered and when wps.exe is absent from it.
            return File.Exists(appPath) ? appPath : null;
        }
    }
}
