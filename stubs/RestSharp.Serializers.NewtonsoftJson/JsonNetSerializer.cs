// Stand-in for RestSharp.Serializers.NewtonsoftJson 106 (served only at 108, which needs RestSharp 108):
// UseNewtonsoftJson() makes a RestSharp 106 client read and write JSON with Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp.Serialization;

namespace RestSharp.Serializers.NewtonsoftJson
{
    public class JsonNetSerializer : IRestSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            DefaultValueHandling = DefaultValueHandling.Include,
            TypeNameHandling = TypeNameHandling.None,
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.None,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public string[] SupportedContentTypes { get; } =
        {
            "application/json", "text/json", "text/x-json", "text/javascript", "*+json"
        };

        public string ContentType { get; set; } = "application/json";

        public DataFormat DataFormat => DataFormat.Json;

        public string Serialize(object obj) => obj == null ? null : JsonConvert.SerializeObject(obj, Settings);

        public string Serialize(Parameter parameter) => Serialize(parameter.Value);

        public T Deserialize<T>(IRestResponse response) =>
            response.Content == null ? default : JsonConvert.DeserializeObject<T>(response.Content, Settings);
    }

    public static class RestClientExtensions
    {
        public static IRestClient UseNewtonsoftJson(this IRestClient client) => client.UseSerializer(() => new JsonNetSerializer());
    }
}
