/*
 * Combines every storage backend behind one ConfigurationBase, and holds the factories that choose
 * a backend. ConfigurationBaseFactory asks ConfigurationFactoryFactory for the factory of a
 * ConfigurationType, then asks that factory for a store by SubConfigurationType or by a raw name.
 * AllConfiguration walks that same path once for each ConfigurationType except All and keeps the
 * stores it gets. Every write goes to each store. Reads are answered from the first store, and an
 * error is logged when the stores disagree.
 */
using JalleRen.Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.Core.Configuration
{
    /// <summary>
    /// 所有配置
    /// </summary>
    public class AllConfiguration : ConfigurationBase
    {
        /// <summary>
        /// The constructors add one store per ConfigurationType other than All, and nothing else
        /// changes the list. The order of the stores decides whose answer a read returns.
        /// </summary>
        readonly List<ConfigurationBase> Configurations = new List<ConfigurationBase>();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="baseName"></param>
        public AllConfiguration(string baseName)
        {
            // Enum.GetValues returns the members sorted by their underlying value, so adding a
            // member to ConfigurationType adds a store and can change which store comes first.
            foreach (ConfigurationType configurationType in Enum.GetValues(typeof(ConfigurationType)))
            {
                // Skipping All stops the constructor from asking AllConfigurationFactory for
                // itself, which would build another AllConfiguration without end.
                if (configurationType == ConfigurationType.All)
                {
                    continue;
                }
                // baseName goes unchanged to each backend's CreateConfiguration(string). The
                // registry store opens it as a key path under the current user, the INI store uses
                // it as a section and the YAML store uses it as a key prefix.
                Configurations.Add(ConfigurationBaseFactory.GetConfiguration(configurationType, baseName));
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="subConfigurationType"></param>
        public AllConfiguration(SubConfigurationType subConfigurationType)
        {
            foreach (ConfigurationType configurationType in Enum.GetValues(typeof(ConfigurationType)))
            {
                if (configurationType == ConfigurationType.All)
                {
                    continue;
                }
                // Each backend maps the same sub-type to its own place, built from the same path
                // text: for Common, a registry key, an INI section and a YAML key prefix.
                Configurations.Add(ConfigurationBaseFactory.GetConfiguration(configurationType, subConfigurationType));
            }
        }
        public override string GetStringValue(string valueName)
        {
            // Every store is asked, not just the first, so that disagreement can be seen. Each
            // read therefore costs one lookup per backend.
            List<string> values = new List<string>();
            foreach (var item in Configurations)
            {
                values.Add(item.GetStringValue(valueName));
            }

            // A null from one store and a value from another count as two distinct values.
            // Example: the first store returns "8080" and the others return null, so Distinct
            // gives 2, the error is logged, and "8080" is returned.
            if (values.Count > 1 && values.Distinct().Count() > 1)
            {
                JalleRenLogManager.DefaultLogger.Error($"AllConfiguration---------------------------------{valueName}:{string.Join("、", values)}");
            }
            // FirstOrDefault gives null when there are no stores. Otherwise the first store's
            // answer wins, even when it is null and a later store has a value.
            return values.FirstOrDefault();
        }
        public override string GetStringValue(string valueName, string defalutValue)
        {
            List<string> values = new List<string>();
            foreach (var item in Configurations)
            {
                // Each store applies the default itself, so stores that lack the value all report
                // defalutValue and agree with each other.
                values.Add(item.GetStringValue(valueName, defalutValue));
            }

            if (values.Count > 1 && values.Distinct().Count() > 1)
            {
                JalleRenLogManager.DefaultLogger.Error($"AllConfiguration---------------------------------{valueName}:{string.Join("、", values)}");
            }
            return values.FirstOrDefault();
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            List<string> values = new List<string>();
            foreach (var item in Configurations)
            {
                values.Add(item.GetStringValueFromSubKey(keyName, valueName));
            }

            if (values.Count > 1 && values.Distinct().Count() > 1)
            {
                // The logged text names only valueName and not keyName, so entries for the same
                // value name under different sub-keys look alike in the log.
                JalleRenLogManager.DefaultLogger.Error($"AllConfiguration---------------------------------{valueName}:{string.Join("、", values)}");
            }
            return values.FirstOrDefault();
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            List<string> values = new List<string>();
            foreach (var item in Configurations)
            {
                values.Add(item.GetStringValueFromSubKey(keyName, valueName, defalutValue));
            }

            if (values.Count > 1 && values.Distinct().Count() > 1)
            {
                JalleRenLogManager.DefaultLogger.Error($"AllConfiguration---------------------------------{valueName}:{string.Join("、", values)}");
            }
            return values.FirstOrDefault();
        }

        /// <summary>
        /// Writes go to the stores one after another with no rollback. An exception in one store
        /// ends the loop and leaves the later stores unchanged.
        /// </summary>
        public override void SetValue(string keyName, string valueName, object value)
        {
            foreach (var item in Configurations)
            {
                item.SetValue(keyName, valueName, value);
            }
        }

        public override void SetValue(string valueName, object value)
        {
            foreach (var item in Configurations)
            {
                item.SetValue(valueName, value);
            }
        }

        /// <summary>
        /// Each store gets the whole names array and deletes those names in its own way.
        /// </summary>
        public override void DeleteValue(params string[] names)
        {
            foreach (var item in Configurations)
            {
                item.DeleteValue(names);
            }
        }
    }



    /// <summary>
    /// 所有配置工厂
    /// </summary>
    public class AllConfigurationFactory : IConfigurationFactory
    {
        /// <summary>
        /// 创建子配置
        /// </summary>
        /// <param name="subConfiguration"></param>
        /// <returns></returns>
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            // Each case builds an AllConfiguration for the same sub-type, which in turn asks every
            // backend for it. Values not listed, AddIn among them, give null.
            switch (subConfiguration)
            {
                case SubConfigurationType.Base:
                    return new AllConfiguration( SubConfigurationType.Base);

                case SubConfigurationType.Common:
                    return new AllConfiguration(SubConfigurationType.Common);
                    
                case SubConfigurationType.JalleRenServer:
                    return new AllConfiguration(SubConfigurationType.JalleRenServer);

                case SubConfigurationType.AlneTro:
                    return new AllConfiguration(SubConfigurationType.AlneTro);

                default:
                    return null;
            }
        }
        /// <summary>
        /// 创建所有子配置
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ConfigurationBase CreateConfiguration(string name)
        {
            return new AllConfiguration(name);
        }
    }



    /// <summary>
    /// 配置文件工厂
    /// </summary>
    public class ConfigurationBaseFactory
    {
        /// <summary>
        /// Backend and location are chosen in two steps: the first call picks the factory, the
        /// second asks it for the store.
        /// </summary>
        public static ConfigurationBase GetConfiguration(ConfigurationType configurationType, SubConfigurationType subConfigurationType)
        {
            return ConfigurationFactoryFactory.CreateConfigurationFactory(configurationType).CreateConfiguration(subConfigurationType);
        }
        public static ConfigurationBase GetConfiguration(ConfigurationType configurationType, string baseName)
        {
            return ConfigurationFactoryFactory.CreateConfigurationFactory(configurationType).CreateConfiguration(baseName);
        }
    }

    /// <summary>
    /// 配置文件工厂
    /// </summary>
    public class ConfigurationFactoryFactory
    {
        /// <summary>
        /// 配置文件工厂
        /// </summary>
        /// <param name="configurationType"></param>
        /// <returns></returns>
        public static IConfigurationFactory CreateConfigurationFactory(ConfigurationType configurationType)
        {
            // Only the four listed types have a factory; any other value gives null.
            switch (configurationType)
            {
                case ConfigurationType.Registry:
                    return new RegistryConfigurationFactory();
                
                case ConfigurationType.Yaml:
                    return new YamlConfigurationFactory();

                case ConfigurationType.INI:
                    return new INIConfigurationFactory();

                // All gives AllConfigurationFactory, whose stores come back through this same
                // switch for the other types.
                case ConfigurationType.All:
                    return new AllConfigurationFactory();

                default:
                    return null;
            }
        }
    }

}
