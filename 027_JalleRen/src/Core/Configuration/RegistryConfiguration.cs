/*
 * Keeps settings as values under a registry key of the current user. Each instance holds one key
 * path. Every call opens that key again through BaseRegistryKey, which creates the key if it is
 * missing. RegistryConfigurationFactory builds the paths from a shared root plus a fixed sub-path
 * for each SubConfigurationType.
 */
using System.Configuration;
using System.Security.AccessControl;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Microsoft.Win32;
using JalleRen.Core.Extensions;

namespace JalleRen.Core.Configuration
{
    /// <summary>
    /// 注册表配置
    /// </summary>
    public class RegistryConfiguration : ConfigurationBase
    {
        private readonly string KeyName;
        /// <summary>
        /// CreateSubKey opens the key for writing and creates it when absent, so even a read leaves
        /// the key in the registry. Each access returns a new handle, which the caller must
        /// dispose.
        /// </summary>
        private RegistryKey BaseRegistryKey { get { return Registry.CurrentUser.CreateSubKey(KeyName); } }
        /// <summary>
        /// 注册表配置
        /// </summary>
        /// <param name="keyName"></param>
        public RegistryConfiguration(string keyName)
        {
            KeyName = keyName;
        }

        public override string GetStringValue(string valueName)
        {
            return GetStringValue(valueName, null);
        }
        public override string GetStringValue(string valueName, string defalutValue)
        {
            using (var key = BaseRegistryKey)
            {
                // GetValue returns defalutValue only when the value is absent. A stored number
                // comes back as its ToString text; for example, a DWORD 5 becomes "5".
                return key.GetValue(valueName, defalutValue)?.ToString();
            }
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return GetStringValueFromSubKey(keyName, valueName, null);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            // OpenSubKey gives null when the sub-key does not exist, so a read never creates the
            // sub-key, unlike the writes below.
            using (var key = BaseRegistryKey.OpenSubKey(keyName))
            {
                if (key == null)
                    return (defalutValue);
                else
                    return key.GetValue(valueName, defalutValue)?.ToString();
            }
        }

        public override void SetValue(string keyName, string valueName, object value)
        {
            // CreateSubKey creates the sub-key if needed and returns it writable, so the value can
            // be set at once.
            using (var key = BaseRegistryKey.CreateSubKey(keyName))
            {
                // RegistryKey.SetValue picks the value kind from the object type: an int becomes a
                // DWORD and a string a string value. A null value makes it throw
                // ArgumentNullException.
                key.SetValue(valueName, value);
            }
        }
        public override void SetValue(string valueName, object value)
        {
            using (var key = BaseRegistryKey)
            {
                key.SetValue(valueName, value);
            }
        }

        public override void DeleteValue(params string[] names)
        {
            using (var key = BaseRegistryKey)
            {
                // Only values directly under KeyName are removed; values inside its sub-keys stay.
                foreach (var item in names)
                {
                    // A name that is absent is skipped, so the loop goes on to the names after it.
                    key.DeleteValue(item, false);
                }
            }
        }
    }

    /// <summary>
    /// 注册表配置工厂
    /// </summary>
    public class RegistryConfigurationFactory: IConfigurationFactory
    {
        /// <summary>
        /// The trailing backslash lets the sub-paths below be appended directly; for example,
        /// BaseKeyName + JalleRenServerSubKeyName ends in "\JalleRenServer\SET".
        /// </summary>
        private const string BaseKeyName = @"SOFTWARE\IxroRia\";
        private const string CommonSubKeyName = @"MIVEVO_Base\SET";
        private const string JalleRenServerSubKeyName = @"JalleRenServer\SET";
        private const string AlneTroSubKeyName = @"AlneTro\SET";
        private const string AddInSubKeyName = @"PrepareLesson\SET";

        /// <summary>
        /// 创建子配置
        /// </summary>
        /// <param name="subConfiguration"></param>
        /// <returns></returns>
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            switch (subConfiguration)
            {
                case SubConfigurationType.Base:
                    // Base opens the root key itself, so its values sit beside the sub-keys of the
                    // other sub-types.
                    return new RegistryConfiguration(BaseKeyName);

                case SubConfigurationType.Common:
                    return new RegistryConfiguration(BaseKeyName + CommonSubKeyName);
                    
                case SubConfigurationType.JalleRenServer:
                    return new RegistryConfiguration(BaseKeyName + JalleRenServerSubKeyName);

                case SubConfigurationType.AlneTro:
                    return new RegistryConfiguration(BaseKeyName + AlneTroSubKeyName);

                // Only this factory handles AddIn; the INI, YAML and All factories return null for
                // it.
                case SubConfigurationType.AddIn:
                    return new RegistryConfiguration(BaseKeyName + AddInSubKeyName);

                default:
                    return null;
            }
        }

        /// <summary>
        /// 创建子配置
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ConfigurationBase CreateConfiguration(string name)
        {
            // name is a full path below the current user root, not below BaseKeyName.
            return new RegistryConfiguration(name);
        }
    }

}
