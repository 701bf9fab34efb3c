/*
 * Maps each known sub-configuration kind to a fixed INI section name and returns null for any
 * other kind. The name overload uses the given name as the section. These names carry no trailing
 * backslash, because INIConfiguration adds one when it joins a sub-key.
 */
namespace Teaching.Core.Configuration
{
    public class INIConfigurationFactory : IConfigurationFactory
    {
        /// <summary>
        /// With this empty section, INIConfiguration uses a sub-key name alone as the section, so
        /// Base sub-keys sit at the top level of the file.
        /// </summary>
        private const string DefaultSection = "";
        private const string CommonSection = @"MIVEVO_Base\SET";
        private const string JalleRenServerSection = @"JalleRenServer\SET";
        private const string AlneTroSection = @"AlneTro\SET";
        private const string AddInSection = @"PrepareLesson\SET";
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            switch (subConfiguration)
            {
                case SubConfigurationType.Base:
                    return new INIConfiguration(DefaultSection);
                case SubConfigurationType.Common:
                    return new INIConfiguration(CommonSection);
                case SubConfigurationType.JalleRenServer:
                    return new INIConfiguration(JalleRenServerSection);
                case SubConfigurationType.AlneTro:
                    return new INIConfiguration(AlneTroSection);
                case SubConfigurationType.AddIn:
                    return new INIConfiguration(AddInSection);
                default:
                    return null;
            }
        }

        public ConfigurationBase CreateConfiguration(string name)
        {
            return new INIConfiguration(name);
        }
    }
}
