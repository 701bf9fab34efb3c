/*
 * Holds one client version record from the server: package URL and size, current and minimum
 * versions, privacy policy details and the update kind. Json.NET maps the JSON key "Version" to
 * MajorVersion and "updateType" to ClientUpdateType.
 */
using JalleRen.Update.Enums;
using Newtonsoft.Json;

namespace JalleRen.Update.Model
{
    /// <summary>
    /// 下载信息Dto
    /// </summary>
    public class ClientVersion
    {
        public int Id { get; set; }

        public string Identity { get; set; }

        public string AppType { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public double PackageSize { get; set; }

        [JsonProperty(PropertyName = "Version")]
        public string MajorVersion { get; set; }

        public string MinVersion { get; set; }

        public string PrivacyPolicy { get; set; }

        public string PrivacyPolicyVersion { get; set; }

        public string Code { get; set; }

        public string UpdateDescription { get; set; }

        [JsonProperty("updateType")]
        public UpdateType ClientUpdateType { get; set; }

    }
}
