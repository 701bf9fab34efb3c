/*
 * Reads, writes and deletes values under a per-user registry key chosen by SubConfigurationType.
 * The constructor fixes the key path under HKEY_CURRENT_USER. Each method then goes through
 * BaseRegistryKey, which opens that key (creating it when absent) on every access, and works
 * either on it directly or on a named subkey beneath it. String reads turn the stored value into
 * text with ToString and return the caller's default, or null, when the value is missing.
 */
using JalleRen.Core.Configuration;
using Microsoft.Win32;

namespace Lecture.Update.Core.Configuration
{
    /// <summary>
    /// 注册表配置方式：CurrentUser
    /// </summary>
    public class RegistryConfiguration
    {
        private const string BaseKeyName = @"SOFTWARE\IxroRia\";
        private const string CommonSubKeyName = @"MIVEVO_Base\SET";
        private const string JalleRenServerSubKeyName = @"JalleRenServer\SET";
        private const string AlneTroSubKeyName = @"AlneTro\SET";

        /// <summary>
        /// Path relative to HKEY_CURRENT_USER, e.g. Base gives SOFTWARE\IxroRia\ and AlneTro gives
        /// SOFTWARE\IxroRia\AlneTro\SET; any other enum value leaves it null.
        /// </summary>
        private readonly string KeyName;

        public RegistryConfiguration(SubConfigurationType subConfiguration)
        {
            switch (subConfiguration)
            {
                case SubConfigurationType.Base:
                    KeyName = BaseKeyName;
                    break;
                case SubConfigurationType.Common:
                    KeyName = BaseKeyName + CommonSubKeyName;

                    break;
                case SubConfigurationType.JalleRenServer:
                    KeyName = BaseKeyName + JalleRenServerSubKeyName;
                    break;
                case SubConfigurationType.AlneTro:
                    KeyName = BaseKeyName + AlneTroSubKeyName;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every access runs CreateSubKey again and returns a new writable handle, so even a read
        /// through this property creates the key when it does not exist yet.
        /// </summary>
        private RegistryKey BaseRegistryKey => Registry.CurrentUser.CreateSubKey(KeyName);

        public string GetStringValue(string valueName)
        {
            return GetStringValue(valueName, null);
        }
        public string GetStringValue(string valueName, string defalutValue)
        {
            using (BaseRegistryKey)
            {
                var value = BaseRegistryKey.GetValue(valueName, defalutValue);
                return value?.ToString();
            }
        }

        public string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return GetStringValueFromSubKey(keyName, valueName, null);
        }

        /// <summary>
        /// 从指定的项中获取指定的值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="valueName"></param>
        /// <param name="defalutValue"></param>
        /// <returns></returns>
        public string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            // OpenSubKey returns null when the subkey is absent, which yields the default without
            // creating anything, unlike the subkey SetValue below, which uses CreateSubKey.
            using (RegistryKey rg = BaseRegistryKey.OpenSubKey(keyName))
            {
                if (rg == null)
                {
                    return defalutValue;
                }
                var value = rg.GetValue(valueName, defalutValue);
                return value?.ToString();
            }
        }

        public void SetValue(string keyName, string valueName, object value)
        {
            using (RegistryKey rg = BaseRegistryKey.CreateSubKey(keyName))
            {
                rg.SetValue(valueName, value);
            }
        }

        public void SetValue(string valueName, object value)
        {
            using (BaseRegistryKey)
            {
                BaseRegistryKey.SetValue(valueName, value);
            }
        }

        public void DeleteValue(params string[] names)
        {
            using (BaseRegistryKey)
            {
                foreach (var name in names)
                {
                    // Passing false makes a missing value a no-op instead of an error.
                    BaseRegistryKey.DeleteValue(name, false);
                }
            }
        }
    }
}
