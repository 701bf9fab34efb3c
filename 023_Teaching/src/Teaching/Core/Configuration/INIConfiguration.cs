/*
 * Keeps configuration in one appsettings.ini file in the Configuration folder, a path shared by
 * every instance. Each instance reads and writes under its own section name. Sub-key calls join
 * the section and the key name with a backslash to form a nested section name, while plain calls
 * use the section itself. Every read, write and delete goes straight to INIFileUtil with the file
 * path, with nothing cached in memory.
 */
using System.IO;

namespace Teaching.Core.Configuration
{
    /// <summary>
    /// INI文件实现的配置
    /// </summary>
    public class INIConfiguration : ConfigurationBase
    {
        private static readonly string ConfigurationPath;
        static INIConfiguration()
        {
            // Reading ConfigurationDirectory here also creates the folder, once, when the type is
            // first used.
            ConfigurationPath = Path.Combine(ConfigurationFile.ConfigurationDirectory, "appsettings.ini");
        }
        public INIConfiguration(string section)
        {
            Section = section;
        }
        private readonly string Section;

        public override string GetStringValue(string valueName)
        {
            return GetStringValue(valueName, null);
        }

        public override string GetStringValue(string valueName, string defalutValue)
        {
            return Core.Util.INIFileUtil.ReadIni(Section, valueName, defalutValue, ConfigurationPath);
        }
        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return GetStringValueFromSubKey(keyName, valueName, null);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            string section = keyName;
            if (!string.IsNullOrWhiteSpace(Section))
            {
                // Example: Section "JalleRenServer\SET" and keyName "Ports" give section
                // "JalleRenServer\SET\Ports". A Section that already ends in a backslash gets no
                // second one. An empty Section leaves keyName alone.
                section = Section.EndsWith("\\") ? Section + keyName : Section + "\\" + keyName;
            }
            return Core.Util.INIFileUtil.ReadIni(section, valueName, defalutValue, ConfigurationPath);
        }

        public override void SetValue(string keyName, string valueName, object value)
        {
            string section = keyName;
            // Uses the same joining rule as the read, so a value written with a key is found by
            // GetStringValueFromSubKey with that same key.
            if (!string.IsNullOrWhiteSpace(Section))
            {
                section = Section.EndsWith("\\") ? Section + keyName : Section + "\\" + keyName;
            }
            // A null value is passed as null text, and other values are written through ToString.
            // Reading them back always gives strings.
            Core.Util.INIFileUtil.WriteIni(section, valueName, value?.ToString(), ConfigurationPath);
        }

        public override void SetValue(string valueName, object value)
        {
            Core.Util.INIFileUtil.WriteIni(Section, valueName, value?.ToString(), ConfigurationPath);
        }


        public override void DeleteValue(params string[] names)
        {
            foreach (var name in names)
            {
                // Names are removed only from this instance's own section, never from the nested
                // sub-key sections.
                Core.Util.INIFileUtil.DeleteKey(Section, name, ConfigurationPath);
            }
        }
    }
}
