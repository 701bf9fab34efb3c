/*
 * Keeps settings as key/value pairs in one INI file, appsettings.ini in the configuration folder,
 * through INIFileUtil. Each instance holds one section name, and all instances share the file
 * path. Plain calls use the section as it is, while sub-key calls join the sub-key onto it.
 * INIConfigurationFactory maps each SubConfigurationType to a fixed section; the Base section is
 * empty.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Microsoft.Win32;
using JalleRen.Core.Extensions;
using JalleRen.Core.Util;
using YamlDotNet.Serialization;

namespace JalleRen.Core.Configuration
{
    /// <summary>
    /// INI配置
    /// </summary>
    public class INIConfiguration : ConfigurationBase
    {
        /// <summary>
        /// The static constructor sets this once, so the first use of the type reads
        /// ConfigurationFile.ConfigurationDirectory, which creates that folder if it is missing.
        /// </summary>
        private static readonly string ConfigurationPath;
        private readonly string Section;

        static INIConfiguration()
        {
            ConfigurationPath = Path.Combine(ConfigurationFile.ConfigurationDirectory, "appsettings.ini");

        }
        /// <summary>
        /// INI配置文件
        /// </summary>
        /// <param name="section"></param>
        public INIConfiguration(string section)
        {
            Section = section;
        }

        public override string GetStringValue(string valueName)
        {
            // The null default is passed on, so an absent key returns whatever INIFileUtil.ReadIni
            // gives for a null default.
            return GetStringValue(valueName, null);
        }
        public override string GetStringValue(string valueName, string defalutValue)
        {
            return INIFileUtil.ReadIni(Section, valueName, defalutValue, ConfigurationPath);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return GetStringValueFromSubKey(keyName, valueName, null);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            // When Section is empty or blank, the sub-key alone is the section name.
            string newSection = keyName;
            if (!string.IsNullOrWhiteSpace(Section))
            {
                // Sub-keys are joined with a backslash into one flat section name, for example
                // "JalleRenServer\SET\Net", not nested sections.
                newSection = Section.EndsWith("\\") ? (Section + keyName) : (Section + "\\" + keyName);
            }
            return INIFileUtil.ReadIni(newSection, valueName, defalutValue, ConfigurationPath);
        }

        public override void SetValue(string keyName, string valueName, object value)
        {
            string newSection = keyName;
            if (!string.IsNullOrWhiteSpace(Section))
            {
                // The section is built the same way as in GetStringValueFromSubKey, so a value
                // written here is read back there with the same keyName.
                newSection = Section.EndsWith("\\") ? (Section + keyName) : (Section + "\\" + keyName);
            }
            // A null value is passed as a null string. Any other value is stored as its ToString
            // text, so a read returns text and not the original type.
            INIFileUtil.WriteIni(newSection, valueName, value?.ToString(), ConfigurationPath);
        }
        public override void SetValue(string valueName, object value)
        {
            INIFileUtil.WriteIni(Section, valueName, value?.ToString(), ConfigurationPath);
        }

        public override void DeleteValue(params string[] names)
        {
            // Keys are deleted only from Section itself; keys in sub-key sections are not reached
            // by this method.
            foreach (var item in names)
            {
                INIFileUtil.DeleteKey(Section, item, ConfigurationPath);
            }
        }
    }

    /// <summary>
    /// 文件配置工厂
    /// </summary>
    public class INIConfigurationFactory : IConfigurationFactory
    {
        /// <summary>
        /// Unlike the other sections, the Base section is the empty string.
        /// </summary>
        private const string DefaultSection = "";
        /// <summary>
        /// These sections have no trailing backslash; the joining code adds one between the section
        /// and the sub-key.
        /// </summary>
        private const string CommonSection = "MIVEVO_Base\\SET";
        private const string JalleRenServerSection = "JalleRenServer\\SET";
        private const string AlneTroSection = "AlneTro\\SET";

        /// <summary>
        /// 创建子配置
        /// </summary>
        /// <param name="subConfiguration"></param>
        /// <returns></returns>
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            // Values outside the four cases, AddIn among them, give null.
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

                default:
                    return null;
            }
        }
        /// <summary>
        /// 创建子配置
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ConfigurationBase CreateConfiguration(string name)
        {
            // name is used unchanged as the section.
            return new INIConfiguration(name);
        }
    }

}
