/*
 * Describes one item in my prepared lessons, which can be a folder holding ChildList.
 * NormExtension is computed from Extension through ExtensionUtil on each read.
 */
using System.Collections.Generic;
using System.Windows;
using PowerPointAddIn.Core.Helper;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 我的备课资源
    /// </summary>
    public class ResourcesDto
    {
        public long Id { get; set; }

        public string Title { get; set; }

        public string Extension { get; set; }

        /// <summary>
        /// 标准化格式，如 pptx 为 ppt
        /// </summary>
        public string NormExtension => ExtensionUtil.GetNormExtension(Extension);

        public string Mime { get; set; }

        /// <summary>
        /// 资源类型，FOLDER 为文件夹
        /// </summary>
        public string MaterialTypeEnum { get; set; }

        /// <summary>
        /// 资源来源，如 MIVEVO_ZIP、UGC_XFS_ZIP
        /// </summary>
        public string MaterialSourceEnum { get; set; }

        public int? BizId { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until set, and code that walks children must check
        /// for null.
        /// </summary>
        public List<ResourcesDto> ChildList { get; set; }

        /// <summary>
        /// Both visibilities default to Collapsed, so nothing shows until code sets them.
        /// </summary>
        public Visibility ChildVisibility { get; set; } = Visibility.Collapsed;

        public Visibility Visibility { get; set; } = Visibility.Collapsed;

        public string CreateTimeDt { get; set; }

        public string ModifyTime { get; set; }
    }
}
