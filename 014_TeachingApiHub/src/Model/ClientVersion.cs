using Newtonsoft.Json;

namespace Teaching.ApiHub.Model
{
    /// <summary>
    ///     IBook版本
    /// </summary>
    public class ClientVersion
    {
        /// <summary>
        ///     版本Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     发行平台：DESKTOP
        /// </summary>
        public string Identity { get; set; }

        /// <summary>
        ///     版本类型：MASTER,MINI
        /// </summary>
        public string AppType { get; set; }

        /// <summary>
        ///     更新包版本名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     更新包下载地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        ///     安装包大小，单位Byte
        /// </summary>
        public double PackageSize { get; set; }

        /// <summary>
        ///     软件大版本 1.0
        /// </summary>
        [JsonProperty(PropertyName = "Version")]
        public string MajorVersion { get; set; }

        /// <summary>
        ///     软件小版本 1.0.0
        /// </summary>
        public string MinVersion { get; set; }

        /// <summary>
        ///     隐私政策Url
        /// </summary>
        public string PrivacyPolicy { get; set; }

        /// <summary>
        ///     隐私政策版本
        /// </summary>
        public string PrivacyPolicyVersion { get; set; }

        /// <summary>
        ///     HASH值
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 版本更新描述
        /// </summary>
        public string UpdateDescription { get; set; }
    }
}
