/*
 * Factory contract that builds a ConfigurationBase from either a SubConfigurationType or a name.
 */
namespace JalleRen.Core.Configuration
{
    public interface IConfigurationFactory
    {
        ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration);

        ConfigurationBase CreateConfiguration(string name);

    }
}
