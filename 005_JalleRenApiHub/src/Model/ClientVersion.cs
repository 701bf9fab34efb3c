/*
 * Holds a client version record that Json.NET deserializes from the version endpoint or the mock
 * file.
 */
using Newtonsoft.Json;
using System;

namespace JalleRen.ApiHub.Model
{
    public class ClientVersion
    {
        public int Id { get; set; }
        public string Identity { get; set; }
        public string AppType { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public double PackageSize { get; set; }
        /// <summary>
        /// The JSON key Version maps to MajorVersion; every other property binds by its own name,
        /// which Json.NET matches case-insensitively by default.
        /// </summary>
        [JsonProperty(PropertyName = "Version")]
        public string MajorVersion { get; set; }
        public string MinVersion { get; set; }
        public string PrivacyPolicy { get; set; }
        public string PrivacyPolicyVersion { get; set; }
        public string Code { get; set; }
        public string UpdateDescription { get; set; }
    }
}
