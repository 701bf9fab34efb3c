/*
 * Rates network quality in three levels; each member carries a DescriptionAttribute display text.
 */
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using System.ComponentModel;

namespace JalleRen.Core.Helpers
{
    public enum NetworkStatus
    {
        [Description("差")]
        Bad,
        [Description("一般")]
        General,
        [Description("好")]
        Good
    }
}
