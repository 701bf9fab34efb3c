/*
 * Maps a storage kind to a new factory on each call: registry, YAML, INI, or the All factory. A
 * value not listed in the switch returns null. ConfigurationBaseFactory then calls
 * CreateConfiguration on that result.
 */
namespace Teaching.Core.Configuration
{
    public class ConfigurationFactoryFactory
    {
        public static IConfigurationFactory CreateConfigurationFactory(ConfigurationType configurationType)
        {
            switch (configurationType)
            {
                case ConfigurationType.Registry:
                    return new RegistryConfigurationFactory();
                case ConfigurationType.Yaml:
                    return new YamlConfigurationFactory();
                case ConfigurationType.INI:
                    return new INIConfigurationFactory();
                case ConfigurationType.All:
                    return new AllConfigurationFactory();
            }

            return null;
        }
    }
}
