using JalleRen.Update.Enums;
using YamlDotNet.Serialization;

namespace JalleRen.Update.Model
{
    /// <summary>
    /// 升级文件类型
    /// </summary>
    class FileUpdateInfo
    {
        /// <summary>
        /// 文件全名
        /// </summary>
        [YamlMember(Alias = "name", ApplyNamingConventions = false)]
        public string FileName { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [YamlMember(Alias = "size", ApplyNamingConventions = false)]
        public int FileSize { get; set; }

        /// <summary>
        /// 文件Md5值
        /// </summary>
        [YamlMember(Alias = "md5", ApplyNamingConventions = false)]
        public string FileMd5 { get; set; }

        /// <summary>
        /// 文件后缀名
        /// </summary>
        [YamlMember(Alias = "suffix", ApplyNamingConventions = false)]
        public string FileSuffix { get; set; }

        /// <summary>
        /// 文件操作类型
        /// </summary>
        [YamlMember(Alias = "operate_type", ApplyNamingConventions = false)]
        public OperateType OperateType { get; set; }

        /// <summary>
        /// 文件相对路径
        /// </summary>
        [YamlMember(Alias = "destination_relative_path", ApplyNamingConventions = false)]
        public string DestinationRelativePath { get; set; }

        /// <summary>
        /// 执行时机
        /// </summary>
        [YamlMember(Alias = "timing", ApplyNamingConventions = false)]
        public ExecuteTiming ExecuteTiming { get; set; }

        /// <summary>
        /// 更新文件的所有者类型
        /// </summary>
        [YamlMember(Alias = "owner", ApplyNamingConventions = false)]
        public FileOwnerType FileOwner { get; set; }

        /// <summary>
        /// 执行时启动参数
        /// </summary>
        [YamlMember(Alias = "start_args", ApplyNamingConventions = false)]
        public string StartArgs { get; set; }
    }
}
