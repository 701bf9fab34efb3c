/*
 * Gathers facts about the local machine into ThreadCache fields: OS name and version, bitness,
 * Office version, RAM, screen size, the first MAC address, the CPU name and the client assembly
 * version. InitEnvironmentInfo is the only public entry point. It calls the private readers in a
 * fixed order, and those readers query WMI or the registry. Most readers catch their own
 * exceptions and log them or return an empty or zero value, so one failed probe does not stop the
 * others.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows.Forms;

#pragma warning disable 1591

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// 环境助手
    /// </summary>
    public static class EnvironmentHelper
    {
        /// <summary>
        /// 初始化环境信息
        /// </summary>
        public static void InitEnvironmentInfo()
        {
            // An exception that escapes here, for example from Screen.PrimaryScreen, skips every
            // assignment after it. Fields set earlier keep their values.
            try
            {
                //操作系统
                ThreadCache.Os = GetOSName();
                //操作系统版本
                ThreadCache.OsVersion = Environment.OSVersion.VersionString;
                //是否是64位操作系统
                ThreadCache.Osbit = Environment.Is64BitOperatingSystem ? "64" : "32";
                //客户端Office的版本
                ThreadCache.OfficeVersion = GetOfficeVersion();
                //内存的大小
                ThreadCache.RAM = GetPhisicalMemory().ToString() + "G";
                //屏幕分辨率
                ThreadCache.Resolution = Screen.PrimaryScreen.Bounds.Width.ToString() + " * " + Screen.PrimaryScreen.Bounds.Height.ToString();
                //获取MAC集合
                var ipList = GetMacByWMI();
                // When no adapter has IP enabled, MacId becomes an empty string instead of null.
                ThreadCache.MacId = ipList.Any() ? ipList.First() : string.Empty;
                //获取Cpu信息
                ThreadCache.Cpu = GetCpuName();
                //客户端版本
                ThreadCache.ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception e)
            {
                ThreadCache.LogInfo.Error("初始化环境信息出错", e);
            }
        }

        /// <summary>
        /// 获取操作系统名称
        /// </summary>
        /// <returns>操作系统名称</returns>
        private static string GetOSName()
        {
            try
            {
                // Only the first Caption is returned. If the query yields no rows, the result is
                // an empty string.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT Caption FROM Win32_OperatingSystem");

                foreach (ManagementObject share in searcher.Get())
                {
                    return share["Caption"] as string;
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                ThreadCache.LogInfo.Error("获取操作系统名称出错", e);
                return string.Empty;

            }
        }

        /// <summary>
        /// 获取物理内存
        /// </summary>
        /// <returns>内存大小</returns>
        private static double GetPhisicalMemory()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher();
                // Capacity is the only property selected, and each row is one installed memory
                // module.
                searcher.Query = new SelectQuery("Win32_PhysicalMemory ", "", new string[] { "Capacity" });
                ManagementObjectCollection collection = searcher.Get();
                ManagementObjectCollection.ManagementObjectEnumerator em = collection.GetEnumerator();
                double memSize = 0;
                while (em.MoveNext())
                {
                    ManagementBaseObject baseObj = em.Current;
                    if (baseObj.Properties["Capacity"].Value != null)
                    {
                        try
                        {
                            // Capacities are in bytes and are summed across all modules. One
                            // unparsable value makes the whole method return 0, not a partial
                            // total.
                            memSize += long.Parse(baseObj.Properties["Capacity"].Value.ToString());
                        }
                        catch
                        {
                            return 0;
                        }
                    }
                }
                // The total is converted from bytes to GiB. Two modules of 8589934592 bytes give
                // 16, which shows up as "16G" in ThreadCache.RAM.
                return memSize / 1024 / 1024 / 1024;
            }
            catch (Exception e)
            {
                ThreadCache.LogInfo.Error("获取内存出错", e);
                return 0;
            }
        }

        /// <summary>
        /// 获取MAC地址
        /// </summary>
        /// <returns>MAC地址</returns>
        private static List<string> GetMacByWMI()
        {
            List<string> list = new List<string>();
            try
            {
                string mac = string.Empty;
                ManagementClass mc;
                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc2 = mc.GetInstances();
                foreach (ManagementObject mo in moc2)
                {
                    // Adapters whose IPEnabled is false are skipped, so the list holds only
                    // adapters configured for IP.
                    if ((bool)mo["IPEnabled"])
                    {
                        mac = mo["MacAddress"].ToString();
                        list.Add(mac);
                    }
                }
                moc2 = null;
                mc = null;
            }
            catch (Exception e)
            {
                ThreadCache.LogInfo.Error("获取MAC地址出错", e);
                // A failure partway through returns the addresses collected up to that point.
                return list;
            }

            return list;
        }

        /// <summary>
        /// 获取客户端Office的版本
        /// </summary>
        /// <returns>客户端Office的版本</returns>
        private static string GetOfficeVersion()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\powerpnt.exe");
                if (key != null)
                {
                    string powerPointExePath = key.GetValue("Path").ToString();
                    string version = powerPointExePath.TrimEnd('\\');
                    // The last folder of the install path is lowercased and "office" is removed
                    // from it. A path ending in "\Office16\" becomes "16".
                    version = version.Substring(version.LastIndexOf("\\") + 1).ToLower().Replace("office", string.Empty);
                    var versionInt = 0;
                    // Folder names that are not numeric give "0", the same value as a missing key.
                    if (!int.TryParse(version, out versionInt))
                    {
                        return "0";
                    }
                    switch (version)
                    {
                        case "11": return "2003";
                        case "12": return "2007";
                        case "14": return "2010";
                        case "15": return "2013";
                        case "16": return "2016";
                        // A numeric version not in the table is returned unchanged as the raw
                        // number.
                        default: return version;
                    }
                }
                return "0";
            }
            catch (Exception)
            {
                // Unlike the other readers, this one returns "0" without logging anything.
                return "0";
            }
        }

        /// <summary>
        /// 获取Cpu信息
        /// </summary>
        /// <returns>Cpu名称</returns>
        private static string GetCpuName()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\SYSTEM\CentralProcessor\0");
                if (key != null)
                {
                    // Only processor key 0 is read. If the value is missing, ToString throws, and
                    // the catch returns an empty string.
                    return key.GetValue("ProcessorNameString").ToString();
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                ThreadCache.LogInfo.Error("获取Cpu信息出错", e);
                return string.Empty;
            }
        }
    }
}
