/*
 * Keeps settings in one YAML file, appsettings.yml in the configuration folder, as a tree of
 * nested dictionaries held in one static field that every instance shares. The instance's KeyName
 * is put in front of a setting name, and the result is split on backslashes into a path through
 * that tree. Reads walk the tree in memory. A write or delete changes the tree, writes the whole
 * tree to the file and then reads the file back, so the tree holds what the file holds.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Microsoft.Win32;
using JalleRen.Core.Extensions;
using YamlDotNet.Serialization;

namespace JalleRen.Core.Configuration
{
    /// <summary>
    /// Yaml配置
    /// </summary>
    public class YamlConfiguration : ConfigurationBase
    {
        /// <summary>
        /// The static constructor sets this once; that first use creates the configuration folder
        /// if it is missing.
        /// </summary>
        private static readonly string FilePath;
        private readonly string KeyName;

        /// <summary>
        /// All instances and all sub-types share this tree. It starts empty, and each load replaces
        /// it rather than changing it in place.
        /// </summary>
        private static Dictionary<object, object> configuration = new Dictionary<object, object>();

        static YamlConfiguration()
        {
            FilePath = Path.Combine(ConfigurationFile.ConfigurationDirectory, "appsettings.yml");
            // When the file is absent, the tree stays empty until the first write creates the
            // file.
            if (File.Exists(FilePath))
            {
                LoadConfiguration();
            }
        }

        /// <summary>
        /// 初始化新实例
        /// </summary>
        /// <param name="keyName"></param>
        public YamlConfiguration(string keyName)
        {
            KeyName = keyName;
        }

        public override string GetStringValue(string name, string defalutValue)
        {
            // A missing value, or one stored as null, falls back to defalutValue; a stored empty
            // string does not.
            return GetStringValue(name) ?? defalutValue;
        }
        public override string GetStringValue(string name)
        {
            // values is null when the path reaches a missing key, or a value that is not a
            // dictionary, before its last part.
            var values = GetSecond2LastDictionary(name, out var lastName);
            if (values != null)
            {
                // TryGetValue leaves v null when lastName is absent, so absent keys and
                // null-valued keys both give null.
                values.TryGetValue(lastName, out var v);
                if (v == null)
                {
                    return null;
                }
                // Scalars read from the file come back as strings. A nested mapping would give the
                // dictionary's type name instead.
                return v.ToString();
            }
            return null;
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return GetStringValueFromSubKey(keyName, valueName, null);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            // Example: keyName "Net" and valueName "Port" give "Net\Port", which
            // GetSecond2LastDictionary then prefixes with KeyName.
            var newName = keyName + (keyName.EndsWith("\\") ? string.Empty : "\\") + valueName;
            return GetStringValue(newName, defalutValue);
        }

        public override void SetValue(string keyName, string valueName, object value)
        {
            // A backslash is appended when missing, so keyName and valueName become separate path
            // parts.
            keyName += keyName.EndsWith("\\") ? string.Empty : "\\";
            SetValue(keyName + valueName, value);
        }
        public override void SetValue(string name, object value)
        {
            // createIfNotExist creates the missing dictionaries along the path. A part that
            // already holds a value that is not a dictionary still stops the walk, and the write
            // is then dropped without an error.
            var values = GetSecond2LastDictionary(name, out var lastName, true);
            if (values == null)
            {
                return;
            }
            values.AddOrUpdate(lastName, value);

            // The tree is written first and then read back, so a value of another type turns into
            // its parsed form; for example, an int 5 later reads back as the string "5".
            UpdateYamlFile();
            LoadConfiguration();
        }

        public override void DeleteValue(params string[] names)
        {
            foreach (var item in names)
            {
                DeleteValue(item);
            }
        }

        private void DeleteValue(string name)
        {

            var values = GetSecond2LastDictionary(name, out var lastName);
            if (values != null)
            {
                values.Remove(lastName);
            }
            // The file is written even when nothing was removed, which creates it if it did not
            // exist.
            UpdateYamlFile();
            LoadConfiguration();
        }

        private static void LoadConfiguration()
        {
            if (File.Exists(FilePath))
            {
                using (var fileStream = new StreamReader(FilePath))
                {
                    // Nested mappings deserialize as Dictionary<object, object>, the type
                    // GetSecond2LastDictionary tests for as it walks down.
                    IDeserializer yamlDeserializer = new DeserializerBuilder().Build();
                    configuration = yamlDeserializer.Deserialize<Dictionary<object, object>>(fileStream);
                }
            }
            // Deserializing an empty file gives null, so the tree is reset to an empty dictionary
            // and lookups keep working.
            if (configuration == null)
            {
                configuration = new Dictionary<object, object>();
            }
        }
        private static void UpdateYamlFile()
        {
            // StreamWriter overwrites the file, so every change rewrites the whole tree.
            using (var output = new StreamWriter(FilePath))
            {
                var serializer = new SerializerBuilder().Build();
                serializer.Serialize(output, configuration);
            }
        }

        /// <summary>
        /// 获取倒数第二级字典和最后一级的名称
        /// </summary>
        /// <param name="name"></param>
        /// <param name="lastName"></param>
        /// <param name="createIfNotExist"></param>
        /// <returns></returns>
        private Dictionary<object, object> GetSecond2LastDictionary(string name, out string lastName, bool createIfNotExist = false)
        {
            // KeyName is put directly in front of name, so store prefixes must end in a backslash
            // to join cleanly, for example "JalleRenServer\SET\" + "Port".
            name = this.KeyName + name;
            // RemoveEmptyEntries drops the empty part that a trailing or doubled backslash would
            // leave. Example: KeyName "JalleRenServer\SET\" and name "Net\Port" give the parts
            // JalleRenServer, SET, Net and Port, with lastName "Port". A name that leaves no parts
            // makes keys.Last() throw InvalidOperationException.
            string[] keys = name.Split(new[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
            lastName = keys.Last();
            Dictionary<object, object> values = configuration;
            int i = 0;
            // Walks every part but the last; the loop ends early only through break.
            for (; i < keys.Length - 1; i++)
            {
                if (values.ContainsKey(keys[i]))
                {
                    if (values[keys[i]] is Dictionary<object, object>)
                    {
                        values = (Dictionary<object, object>)values[keys[i]];
                    }
                    else
                    {
                        // A scalar sits where a dictionary is needed, so the path cannot go on.
                        break;
                    }
                }
                else
                {
                    if (createIfNotExist)
                    {
                        var child = new Dictionary<object, object>();
                        // The child is added to the shared tree at once, before the caller stores
                        // anything in it.
                        values.Add(keys[i], child);
                        values = child;
                        continue;
                    }
                    break;
                }
            }
            // i reaches keys.Length - 1 only when the loop ran to its end, so a break at any point
            // gives null. Example: with four parts, i is 3 after a full walk.
            if (i == keys.Length - 1)
            {
                return values;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 更新Yaml文件
        /// </summary>
        /// <param name="obj"></param>
        public static void UpdateYamlFile(object obj)
        {
            // This overload writes the given object over the file and then loads the file again,
            // so the in-memory tree matches the new content.
            using (var output = new StreamWriter(FilePath))
            {
                var serializer = new SerializerBuilder().Build();
                serializer.Serialize(output, obj);
            }
            // The tree is rebuilt from the file that was just written, not taken from obj.
            LoadConfiguration();
        }
    }

    /// <summary>
    /// 文件配置工厂
    /// </summary>
    public class YamlConfigurationFactory : IConfigurationFactory
    {
        /// <summary>
        /// With an empty prefix, Base names start at the root of the file.
        /// </summary>
        private const string BaseKeyName = "";
        /// <summary>
        /// Each of these prefixes becomes two nested mappings, so the Common, JalleRenServer and
        /// AlneTro settings sit in separate branches of one file.
        /// </summary>
        private const string CommonSubKeyName = "MIVEVO_Base\\SET\\";
        private const string JalleRenServerSubKeyName = "JalleRenServer\\SET\\";
        private const string AlneTroSubKeyName = "AlneTro\\SET\\";

        /// <summary>
        /// 创建子配置
        /// </summary>
        /// <param name="subConfiguration"></param>
        /// <returns></returns>
        public ConfigurationBase CreateConfiguration(SubConfigurationType subConfiguration)
        {
            switch (subConfiguration)
            {
                case SubConfigurationType.Base:
                    return new YamlConfiguration(BaseKeyName);

                case SubConfigurationType.Common:
                    return new YamlConfiguration(CommonSubKeyName);
                    
                case SubConfigurationType.JalleRenServer:
                    return new YamlConfiguration(JalleRenServerSubKeyName);

                case SubConfigurationType.AlneTro:
                    return new YamlConfiguration(AlneTroSubKeyName);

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
            // name is used unchanged as the key prefix.
            return new YamlConfiguration(name);
        }
    }

}
