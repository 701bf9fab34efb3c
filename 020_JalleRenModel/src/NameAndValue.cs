/*
 * Generic name and value pair whose JSON keys are fixed to lower-case "name" and "value" by
 * Json.NET attributes, whatever the C# property names.
 */
using Newtonsoft.Json;

namespace JalleRen.Model
{
    /// <summary>
    /// 键值对实体类，用于存储，转换
    /// </summary>
    public class NameAndValue<T>
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public T Value { get; set; }

        public NameAndValue()
        {
        }

        public NameAndValue(string name,T value)
        {
            Name = name;
            Value = value;
        }
    }
}
