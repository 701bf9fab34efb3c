/*
 * Gives the program one configuration entry point that always passes its calls to a registry
 * store. Each static property builds a new wrapper over a new registry store for one sub-type.
 * Every read, write and delete goes straight to that store. GetDeviceGUID uses the Common store to
 * keep one generated identifier per user.
 */
using System.Configuration;

namespace JalleRen.Core.Configuration
{
    /// <summary>
    /// JalleRen配置
    /// </summary>
    public class JalleRenConfiguration : ConfigurationBase
    {
        /// <summary>
        /// 配置类型
        /// </summary>
        public const ConfigurationType Type = ConfigurationType.Registry;
        /// <summary>
        /// Only the constructors set this, always to a RegistryConfiguration from the registry
        /// factory. The constructors name ConfigurationType.Registry directly and do not read Type,
        /// so changing Type alone does not change the backend.
        /// </summary>
        private readonly ConfigurationBase configuration;
        /// <summary>
        /// Each get creates a new object, and no state is kept between such objects except what the
        /// registry holds.
        /// </summary>
        public static JalleRenConfiguration Base { get { return new JalleRenConfiguration(SubConfigurationType.Base); } }
        public static JalleRenConfiguration Common { get { return new JalleRenConfiguration(SubConfigurationType.Common); } }
        public static JalleRenConfiguration JalleRenServer { get { return new JalleRenConfiguration(SubConfigurationType.JalleRenServer); } }
        public static JalleRenConfiguration AlneTro { get { return new JalleRenConfiguration(SubConfigurationType.AlneTro); } }
        public static JalleRenConfiguration AddIn { get { return new JalleRenConfiguration(SubConfigurationType.AddIn); } }

        /// <summary>
        /// JalleRen配置文件
        /// </summary>
        /// <param name="keyName"></param>
        public JalleRenConfiguration(string keyName)
        {
            // keyName is a registry key path under the current user and is passed through
            // unchanged.
            var fileConfiguration = ConfigurationBaseFactory.GetConfiguration(ConfigurationType.Registry, keyName);
            configuration = fileConfiguration;
        }
        /// <summary>
        /// JalleRen配置文件
        /// </summary>
        /// <param name="subConfiguration"></param>
        public JalleRenConfiguration(SubConfigurationType subConfiguration)
        {
            var fileConfiguration = ConfigurationBaseFactory.GetConfiguration(ConfigurationType.Registry, subConfiguration);
            configuration = fileConfiguration;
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

        /// <summary>
        /// 获取电脑唯一标识符
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceGUID()
        {
            string valueName = "DeviceGUID";

            // On the first call there is no stored value, so a new GUID string is stored and
            // returned; later calls return the stored text. The argument is built before GetOrSet
            // runs, so a new GUID is generated on every call even when one is stored. GetOrSet
            // replaces only null, so a stored empty string is returned as it is.
            var guid = Common.GetOrSet(valueName, System.Guid.NewGuid().ToString());

            return guid;
        }

    }
}
