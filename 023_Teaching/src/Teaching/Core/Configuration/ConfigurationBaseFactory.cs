namespace Teaching.Core.Configuration
{
    /// <summary>
    /// 获取配置对象的工厂
    /// </summary>
    public class ConfigurationBaseFactory
    {
        /// <summary>
        /// 获取配置对象
        /// </summary>
        /// <remarks>
        /// 提供预定义的配置者和方法.
        /// <ul>
        /// <li><see cref="ConfigurationType.Registry"/></li>
        /// </ul>
        /// </remarks>
        /// <param name="configurationType">配置存储类型.</param>
        /// <param name="subConfigurationType">预定义的配置者方法.</param>
        public static ConfigurationBase GetConfiguration(ConfigurationType configurationType, SubConfigurationType subConfigurationType)
        {
            // CreateConfigurationFactory returns null for a storage type it does not list, and the
            // next line would then throw NullReferenceException.
            IConfigurationFactory configurationFactory = ConfigurationFactoryFactory.CreateConfigurationFactory(configurationType);
            // This can still return null when the factory does not recognise subConfigurationType.
            return configurationFactory.CreateConfiguration(subConfigurationType);

        }

        /// <summary>
        /// 获取配置对象
        /// </summary>
        /// <remarks>
        /// 提供预定义的配置者和方法.
        /// <ul>
        /// <li><see cref="ConfigurationType.Registry"/></li>
        /// </ul>
        /// </remarks>
        /// <param name="configurationType">配置存储类型.</param>
        /// <param name="baseName">配置存储的基础路径，如注册表下路径.</param>
        public static ConfigurationBase GetConfiguration(ConfigurationType configurationType, string baseName)
        {
            // baseName is handed to the factory as is. What it means (registry path, INI section,
            // YAML prefix) depends on configurationType.
            IConfigurationFactory configurationFactory = ConfigurationFactoryFactory.CreateConfigurationFactory(configurationType);
            return configurationFactory.CreateConfiguration(baseName);
        }
    }
}
