/*
 * Generic name/value pair whose Json.NET attributes write the properties under the lowercase keys
 * "name" and "value".
 */
using Newtonsoft.Json;

namespace Teaching.Model
{
    public class NameAndValue<T>
    {
        public NameAndValue()
        { }
        public NameAndValue(string name, T value)
        {
            this.Name = name;
            this.Value = value;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public T Value { get; set; }

    }
}
