/*
 * Reads and writes settings in the current user's registry hive, under one key path given at
 * construction. Each access to BaseRegistryKey opens that key anew and creates it if missing, so
 * even a read creates it. Sub-key reads open a child key and return the default when the child is
 * absent, while sub-key writes create the child.
 */
using Microsoft.Win32;

namespace Teaching.Core.Configuration
{
    /// <summary>
    /// 注册表实现的配置
    /// </summary>
    public class RegistryConfiguration : ConfigurationBase
    {
        /// <summary>
        /// 配置的名称，指定一个配置文件
        /// </summary>
        private readonly string KeyName;

        /// <summary>
        /// 获取注册表中的根键.
        /// </summary>
        private RegistryKey BaseRegistryKey
        {
            // CreateSubKey opens the key when it exists and makes it otherwise, relative to
            // HKEY_CURRENT_USER, so settings are kept per Windows user.
            get { return Registry.CurrentUser.CreateSubKey(KeyName); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryConfiguration"/> class.
        /// </summary>
        /// <param name="keyName">注册表中的位置.</param>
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
            using (BaseRegistryKey)
            {
                // A stored value of any registry type comes back as text through ToString. A
                // missing value yields defalutValue.
                return BaseRegistryKey.GetValue(valueName, defalutValue)?.ToString();
            }
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return GetStringValueFromSubKey(keyName, valueName, null);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            using (RegistryKey subKey = BaseRegistryKey.OpenSubKey(keyName))
            {
                if (subKey == null)
                {
                    // A missing child key is not created on read, unlike the base key.
                    return defalutValue;
                }
                return subKey.GetValue(valueName, defalutValue)?.ToString();
            }
        }

        public override void SetValue(string keyName, string valueName, object value)
        {
            using (RegistryKey subKey = BaseRegistryKey.CreateSubKey(keyName))
            {
                // The registry value kind is chosen from the runtime type of value; for example,
                // an int is stored as a DWORD and a string as a string value.
                subKey.SetValue(valueName, value);
            }
        }

        public override void SetValue(string valueName, object value)
        {
            using (BaseRegistryKey)
            {
                BaseRegistryKey.SetValue(valueName, value);
            }
        }

        public override void DeleteValue(params string[] names)
        {
            using (BaseRegistryKey)
            {
                foreach (var name in names)
                {
                    // The registry DeleteValue(name, false) ignores a value that is absent, so the
                    // loop goes on and the remaining names are deleted.
                    BaseRegistryKey.DeleteValue(name, false);
                }
            }
        }
    }
}
