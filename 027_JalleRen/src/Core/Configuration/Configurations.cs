/*
 * Declares the configuration kinds (Registry, Yaml, INI, All) and the sub-configuration areas a
 * configuration can be built for.
 */
namespace JalleRen.Core.Configuration
{
    public enum ConfigurationType
    {
        Registry,
        Yaml,
        INI,
        All
    }

    public enum SubConfigurationType
    {
        Base,
        Common,
        JalleRenServer,
        AlneTro,
        AddIn
    }
}
