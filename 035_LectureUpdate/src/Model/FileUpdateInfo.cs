/*
 * Describes one entry of update_strategy.yaml. UpdateService reads that file into a list of these
 * entries and sorts them into before, normal and after batches by timing. For each entry it then
 * copies, deletes or runs a file. The source file is FileName inside the unzipped update folder.
 * The target is DestinationRelativePath under either the application root or the localization
 * root, chosen by the owner.
 */
using Lecture.Update.Enums;
using YamlDotNet.Serialization;

namespace Lecture.Update.Model
{
    /// <summary>
    /// The aliases, with naming conventions turned off, fix the YAML keys. The strategy file must
    /// use exactly name, size, md5, suffix, operate_type, destination_relative_path, timing, owner
    /// and start_args.
    /// </summary>
    internal class FileUpdateInfo
    {
        /// <summary>
        /// 文件名。
        /// </summary>
        [YamlMember(Alias = "name", ApplyNamingConventions = false)]
        public string FileName { get; set; }

        /// <summary>
        /// 文件大小。
        /// </summary>
        [YamlMember(Alias = "size", ApplyNamingConventions = false)]
        public int FileSize { get; set; }

        /// <summary>
        /// 文件标志码。
        /// </summary>
        [YamlMember(Alias = "md5", ApplyNamingConventions = false)]
        public string FileMd5 { get; set; }

        /// <summary>
        /// 文件后缀名。
        /// </summary>
        [YamlMember(Alias = "suffix", ApplyNamingConventions = false)]
        public string FileSuffix { get; set; }

        /// <summary>
        /// 操作类型。
        /// </summary>
        [YamlMember(Alias = "operate_type", ApplyNamingConventions = false)]
        public OperateType OperateType { get; set; }

        /// <summary>
        /// 目标相对路径。以程序根目录为起点的相对路径。
        /// </summary>
        [YamlMember(Alias = "destination_relative_path", ApplyNamingConventions = false)]
        public string DestinationRelativePath { get; set; }

        /// <summary>
        /// 执行时机。
        /// </summary>
        [YamlMember(Alias = "timing", ApplyNamingConventions = false)]
        public ExecuteTiming ExecuteTiming { get; set; }

        /// <summary>
        /// 文件归属用户。
        /// </summary>
        [YamlMember(Alias = "owner", ApplyNamingConventions = false)]
        public FileOwnerType FileOwner { get; set; }

        /// <summary>
        /// 当为App类型时的启动参数，需要--xxx -xx，前缀为 - 或者 --
        /// </summary>
        [YamlMember(Alias = "start_args", ApplyNamingConventions = false)]
        public string StartArgs { get; set; }
    }
}
