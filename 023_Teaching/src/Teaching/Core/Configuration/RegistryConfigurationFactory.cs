/*
 * Maps each known sub-configuration kind to a registry key path, all beneath one base key, and
 * returns null for any other kind. Base uses the base key itself, and each other kind appends its
 * own subkey path. The name overload takes the given name as the full path, with no base prefix
 * added.
 */
namespace Teaching.Core.Configuration
{
    public class RegistryConfigurationFactory : IConfigurationFactory
    {
        /// <summary>
        /// The trailing backslash lets plain concatenation produce paths such as
        /// "SOFTWARE\IxroRia\JalleRenServer\SET".
        /// </summary>
        private const string BaseKeyName = @"SOFTWARE\IxroRia\";
        /// <summary>
        /// These paths match the INI section names and, apart from the trailing backslash, the YAML
        /// key prefixes. The same kind therefore names the same place in each store.
        /// </summary>
        private const string CommonSubKeyName = @"MIVEVO_Base\SET";
        private const string JalleRenServerSubKeyName = @"JalleRenServer\SET";
        private const string AlneTroSubKeyName = @"AlneTro\SET";
        private const string AddInSubKeyName = @"PrepareLesson\SET";
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            switch (subConfiguration)
            {
                case SubConfigurationType.Base://万能通用基础配置，不分项目.内容和方式可参考CommonSubKeyName、JalleRenServerSubKeyName、AlneTroSubKeyName、AddInSubKeyName
                    return new RegistryConfiguration(BaseKeyName);
                case SubConfigurationType.Common://万能通用的项目基础配置，不分项目
                    return new RegistryConfiguration(BaseKeyName + CommonSubKeyName);
                case SubConfigurationType.JalleRenServer:
                    return new RegistryConfiguration(BaseKeyName + JalleRenServerSubKeyName);
                case SubConfigurationType.AlneTro:
                    return new RegistryConfiguration(BaseKeyName + AlneTroSubKeyName);
                case SubConfigurationType.AddIn:
                    return new RegistryConfiguration(BaseKeyName + AddInSubKeyName);
                default:
                    return null;
            }
        }

        public ConfigurationBase CreateConfiguration(string name)
        {
            return new RegistryConfiguration(name);
        }
    }
}
