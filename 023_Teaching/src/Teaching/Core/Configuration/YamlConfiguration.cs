/*
 * Keeps the settings of every instance in one static nested dictionary loaded from appsettings.yml
 * in the Configuration folder. A name is prefixed with the instance's key and split on
 * backslashes. Each part but the last selects a nested dictionary, and the last part names the
 * value. Writes and deletes change the tree in memory, serialize the whole tree back to the file
 * and then reload it from that file. Reads use only the tree in memory and never touch the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teaching.Core.Extensions;
using YamlDotNet.Serialization;

namespace Teaching.Core.Configuration
{
    public class YamlConfiguration : ConfigurationBase
    {
        private static readonly string FilePath;
        private readonly string KeyName;
        /// <summary>
        /// Shared by all instances and replaced on every load, so an inner dictionary taken before
        /// a reload is no longer part of the live tree.
        /// </summary>
        private static Dictionary<object, object> configuration;
        static YamlConfiguration()
        {
            configuration = new Dictionary<object, object>();
            FilePath = Path.Combine(ConfigurationFile.ConfigurationDirectory, "appsettings.yml");
            // Without a file the tree stays empty until the first write creates the file.
            if (File.Exists(FilePath))
            {
                LoadConfiguration();
            }
        }
        public YamlConfiguration(string keyName)
        {
            KeyName = keyName;
        }

        public override string GetStringValue(string name, string defalutValue)
        {
            // An empty string counts as a real value and is returned in place of the default; only
            // null falls back.
            return GetStringValue(name) ?? defalutValue;
        }
        public override string GetStringValue(string name)
        {
            var dic = GetSecond2LastDictionary(name, out var lastName);
            if (dic != null)
            {
                // TryGetValue leaves value null when the last name is absent, so a missing setting
                // reads as null.
                dic.TryGetValue(lastName, out var value);
                return value?.ToString();
            }
            return null;
        }
        public override string GetStringValueFromSubKey(string keyName, string valueName)
        {
            return GetStringValueFromSubKey(keyName, valueName, null);
        }

        public override string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue)
        {
            // For example, keyName "Ports" with valueName "Main" gives "Ports\Main"; a keyName
            // that already ends in a backslash gets no second one.
            var name = keyName + (keyName.EndsWith("\\") ? string.Empty : "\\") + valueName;
            return GetStringValue(name, defalutValue);
        }

        public override void SetValue(string keyName, string valueName, object value)
        {
            keyName += keyName.EndsWith("\\") ? string.Empty : "\\";
            SetValue(keyName + valueName, value);
        }

        public override void SetValue(string name, object value)
        {
            var dic = GetSecond2LastDictionary(name, out var lastName, true);
            // Null means a part of the path holds a plain value instead of a dictionary, and then
            // nothing is written.
            if (dic == null)
            {
                return;
            }
            dic.AddOrUpdate(lastName, value);
            UpdateYamlFile();
            // Reloading replaces the tree with the file's parsed contents, so later reads see
            // values as the deserializer returns them, not the objects passed in.
            LoadConfiguration();
        }

        public override void DeleteValue(params string[] names)
        {
            foreach (var name in names)
            {
                DeleteValue(name);
            }
        }

        private void DeleteValue(string name)
        {
            var dic = GetSecond2LastDictionary(name, out var lastName);
            if (dic != null)
            {
                // Remove does nothing when lastName is absent, yet the file is still rewritten and
                // reloaded below.
                dic.Remove(lastName);
            }
            UpdateYamlFile();
            LoadConfiguration();
        }

        private static void LoadConfiguration()
        {
            if (File.Exists(FilePath))
            {
                using (var sr = new StreamReader(FilePath))
                {
                    var ymlDeserializer = new DeserializerBuilder().Build();
                    // A top-level YAML mapping deserializes as Dictionary<object, object>, and an
                    // empty file gives null, which the check below replaces with an empty tree.
                    configuration = ymlDeserializer.Deserialize<dynamic>(sr);
                }
            }
            if (configuration == null)
            {
                configuration = new Dictionary<object, object>();
            }
        }

        private static void UpdateYamlFile()
        {
            using (var sw = new StreamWriter(FilePath))
            {
                var serializer = new SerializerBuilder().Build();
                serializer.Serialize(sw, configuration);
            }
        }

        private Dictionary<object, object> GetSecond2LastDictionary(string name, out string lastName, bool createIfNotExist = false)
        {
            // Example: KeyName "JalleRenServer\SET\" plus "Port" splits into JalleRenServer, SET
            // and Port, and lastName is "Port".
            name = KeyName + name;
            string[] keys = name.Split(new[] { '\\' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Last throws when the name has no parts, as with an empty KeyName and name, or a name
            // made only of backslashes.
            lastName = keys.Last();
            var dictionary = configuration;

            int i = 0;
            // The loop stops early at a missing part when not creating, or at a part that holds a
            // non-dictionary value. Only a full walk leaves i at the last index.
            for (; i < keys.Length - 1; i++)
            {
                if (dictionary.ContainsKey(keys[i]))
                {
                    if (dictionary[keys[i]] is Dictionary<object, object> dic)
                    {
                        dictionary = dic;
                        continue;
                    }
                    break;
                }
                else if (createIfNotExist)
                {
                    // For example, writing "A\B\C" into an empty tree adds A, then B under A, and
                    // the caller then stores C inside B.
                    var newDictionary = new Dictionary<object, object>();
                    dictionary.Add(keys[i], newDictionary);
                    dictionary = newDictionary;
                }
                else
                {
                    break;
                }
            }
            if (i == keys.Length - 1)
            {
                return dictionary;
            }
            return null;
        }

        /// <summary>
        /// This writes any object to the file and then loads the file again, so reads get the new
        /// values.
        /// </summary>
        public static void UpdateYamlFile(object obj)
        {
            // Whatever obj is serialized here becomes, after the reload, the shared tree of every
            // instance.
            using (var sw = new StreamWriter(FilePath))
            {
                var serializer = new SerializerBuilder().Build();
                serializer.Serialize(sw, obj);
            }
            LoadConfiguration();
        }
    }
}
