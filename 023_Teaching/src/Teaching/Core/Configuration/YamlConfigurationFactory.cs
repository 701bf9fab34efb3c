/*
 * Maps each known sub-configuration kind to a YAML key prefix and returns null for any other kind.
 * The name overload uses the given name as the prefix. The prefixes end in a backslash because
 * YamlConfiguration prepends them to names directly, adding no separator of its own.
 */
namespace Teaching.Core.Configuration
{
    public class YamlConfigurationFactory : IConfigurationFactory
    {
        /// <summary>
        /// The empty prefix leaves Base names at the top level of the file and leaves each subkey
        /// path unchanged when joined.
        /// </summary>
        private const string BaseKeyName = ""; 
        private const string CommonSubKeyName = @"MIVEVO_Base\SET\";
        private const string JalleRenServerSubKeyName = @"JalleRenServer\SET\";
        private const string AlneTroSubKeyName = @"AlneTro\SET\";
        private const string AddInSubKeyName = @"PrepareLesson\SET\";
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            switch (subConfiguration)
            {
                case SubConfigurationType.Base://万能通用基础配置，不分项目.
                    return new YamlConfiguration(BaseKeyName);
                case SubConfigurationType.Common://万能通用的项目基础配置，不分项目
                    return new YamlConfiguration(BaseKeyName + CommonSubKeyName);
                case SubConfigurationType.JalleRenServer:
                    return new YamlConfiguration(BaseKeyName + JalleRenServerSubKeyName);
                case SubConfigurationType.AlneTro:
                    return new YamlConfiguration(BaseKeyName + AlneTroSubKeyName);
                case SubConfigurationType.AddIn:
                    return new YamlConfiguration(BaseKeyName + AddInSubKeyName);
                default:
                    return null;
            }
        }

        public ConfigurationBase CreateConfiguration(string name)
        {
            return new YamlConfiguration(name);
        }
    }
}
