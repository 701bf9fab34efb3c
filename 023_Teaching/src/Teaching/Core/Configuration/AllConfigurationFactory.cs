/*
 * Builds AllConfiguration objects for the configuration factory chain. Each of the five known
 * sub-configuration kinds is passed unchanged to the AllConfiguration constructor, so the objects
 * differ only in that value. Any other kind yields null. The name overload passes the name
 * straight through.
 */
namespace Teaching.Core.Configuration
{
    public class AllConfigurationFactory : IConfigurationFactory
    {
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            switch (subConfiguration)
            {
                case SubConfigurationType.Base://万能通用基础配置，不分项目
                    return new AllConfiguration(subConfiguration);
                case SubConfigurationType.Common://万能通用的项目基础配置，不分项目
                    return new AllConfiguration(subConfiguration);
                case SubConfigurationType.JalleRenServer:
                    return new AllConfiguration(subConfiguration);
                case SubConfigurationType.AlneTro:
                    return new AllConfiguration(subConfiguration);
                case SubConfigurationType.AddIn:
                    return new AllConfiguration(subConfiguration);
                default:
                    return null;
            }
        }

        public ConfigurationBase CreateConfiguration(string name)
        {
            return new AllConfiguration(name);
        }
    }
}
