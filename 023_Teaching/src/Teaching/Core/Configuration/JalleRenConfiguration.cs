/*
 * Wraps another ConfigurationBase, taken from ConfigurationBaseFactory with the storage kind set
 * by the Type constant, and forwards every read, write and delete to it. The static properties
 * build a new wrapper, and with it a new inner configuration, on each access. GetDeviceGUID reads
 * DeviceGUID from the Common configuration. When no value is stored yet, it saves a fresh GUID
 * there, so later calls return that same value.
 */
using System;

namespace Teaching.Core.Configuration
{
    /// <remarks>
    /// 在IIS的情况下，会报程序集权限不足的错误。所以我们使用AllConfiguration替代。
    /// </remarks>
    public class JalleRenConfiguration : ConfigurationBase
    {


        public static JalleRenConfiguration Base
        {
            get { return new JalleRenConfiguration(SubConfigurationType.Base); }
        }
        public static JalleRenConfiguration Common
        {
            get { return new JalleRenConfiguration(SubConfigurationType.Common); }
        }

        public static JalleRenConfiguration JalleRenServer
        {
            get { return new JalleRenConfiguration(SubConfigurationType.JalleRenServer); }
        }

        public static JalleRenConfiguration AlneTro
        {
            get { return new JalleRenConfiguration(SubConfigurationType.AlneTro); }
        }

        public static JalleRenConfiguration AddIn
        {
            get { return new JalleRenConfiguration(SubConfigurationType.AddIn); }
        }
        /// <summary>
        /// Both constructors pass this constant to the factory, so changing it moves every wrapper
        /// to another store.
        /// </summary>
        public const ConfigurationType Type = ConfigurationType.Registry;

        private readonly ConfigurationBase configuration;

        public JalleRenConfiguration(string keyName)
        {
            ConfigurationBase configurationBase = ConfigurationBaseFactory.GetConfiguration(Type, keyName);
            configuration = configurationBase;
        }

        /// <summary>
        /// For a kind the registry factory does not map, the factory returns null and that null is
        /// what configuration holds.
        /// </summary>
        public JalleRenConfiguration(SubConfigurationType subConfiguration)
        {
            ConfigurationBase configurationBase = ConfigurationBaseFactory.GetConfiguration(Type, subConfiguration);
            configuration = configurationBase;
        }

        public override string GetStringValue(string valueName)
        {
            return configuration.GetStringValue(valueName);
        }

        public override string GetStringValue(string valueName, string defalutValue)
        {
            return configuration.GetStringValue(valueName, defalutValue);
        }


        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return configuration.GetStringValueFromSubKey(keyName, valueName);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            return configuration.GetStringValueFromSubKey(keyName, valueName, defalutValue);
        }

        public override void SetValue(string keyName, string valueName, object value)
        {
            configuration.SetValue(keyName, valueName, value);
        }

        public override void SetValue(string valueName, object value)
        {
            configuration.SetValue(valueName, value);
        }

        public override void DeleteValue(params string[] names)
        {
            configuration.DeleteValue(names);
        }

        public static string GetDeviceGUID()
        {
            string key = "DeviceGUID";
            // A new GUID is generated on every call but is saved only when no value exists yet.
            // Otherwise GetOrSet returns the stored one.
            return Common.GetOrSet(key, Guid.NewGuid().ToString());
        }
    }
}
