/*
 * Holds the latest-version record that the version endpoint returns, filled in by Json.NET.
 */
using Newtonsoft.Json;

namespace Lecture.ApiHub.Model {
    /// <summary>
    /// 最新版本对象
    /// </summary>
    public class ClientVersion {
        public int Id { get; set; }
        public string Identity { get; set; }
        public string AppType { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public double PackageSize { get; set; }
        /// <summary>
        /// The JSON field Version lands in MajorVersion; the other properties bind by their own
        /// names, which Json.NET matches case-insensitively.
        /// </summary>
        [JsonProperty(PropertyName = "Version")]
        public string MajorVersion { get; set; }
        public string MinVersion { get; set; }
        public string PrivacyPolicy { get; set; }
        /// <summary>
        /// 隐私政策版本号
        /// </summary>
        public string PrivacyPolicyVersion { get; set; }
        public string Code { get; set; }
        public string UpdateDescription { get; set; }
    }
}
