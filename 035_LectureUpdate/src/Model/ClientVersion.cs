using Lecture.Update.Enums;
using Newtonsoft.Json;
using System;

namespace Lecture.Update.Model
{
    /// <summary>
    /// 客户端版本信息。
    /// </summary>
    public class ClientVersion
    {
        /// <summary>
        /// 下载ID。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 客户端标识符。
        /// </summary>
        public string Identity { get; set; }
        /// <summary>
        /// 系统识别码
        /// </summary>
        public string AppType { get; set; }

        /// <summary>
        /// 更新名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 客户端下载地址。
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 安装包大小
        /// </summary>
        public double PackageSize { get; set; }

        /// <summary>
        /// 主版本号。
        /// </summary>
        [JsonProperty(PropertyName = "Version")]
        public string MajorVersion { get; set; }

        /// <summary>
        /// 最低可用版本。
        /// </summary>
        public string MinVersion { get; set; }

        /// <summary>
        /// 隐私政策地址。
        /// </summary>
        public string PrivacyPolicy { get; set; }

        /// <summary>
        /// 隐私政策版本。
        /// </summary>
        public string PrivacyPolicyVersion { get; set; }

        /// <summary>
        /// 客户端小版本号。
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 描述。
        /// </summary>
        public string UpdateDescription { get; set; }

        /// <summary>
        /// 更新类型。
        /// </summary>
        [JsonProperty("updateType")]
        public UpdateType ClientUpdateType { get; set; }
    }
}
