/*
 * Gathers what the preview shows for one resource, whether a prepared lesson or a platform item:
 * file-type flags, price and category, page images in FileUrls, and UI switches. ReturnPreviewDto
 * through PreviewUnitDto mirror the preview reply, which nests files and their page units.
 */
using System.Collections.Generic;
using PowerPointAddIn.Model.Enum;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 预览中的资源（备课资源或平台资源）
    /// </summary>
    public class PreviewViewDto
    {
        public long Id { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// 文件格式，如 ppt、pptx、doc、paper
        /// </summary>
        public string Mime { get; set; }

        /// <summary>
        /// Compares Mime exactly and case-sensitively, so "pptx" gives true, while "PPTX" or null
        /// gives false.
        /// </summary>
        public bool IsPpt => Mime == "ppt" || Mime == "pptx";

        /// <summary>
        /// Uses the same exact test for Word files: "docx" gives true and "DOCX" gives false.
        /// </summary>
        public bool IsWord => Mime == "doc" || Mime == "docx";

        public string MaterialTypeEnum { get; set; }

        public string TypeByExtension { get; set; }

        public string UpdateTimeDt { get; set; }

        public int DownloadTimes { get; set; }

        public double Price { get; set; }

        public EnumCurrency Currency { get; set; }

        public EnumResourceType Category { get; set; }

        public string CategoryNameV4 { get; set; }

        public string CategoryV4 { get; set; }

        public string AssetType { get; set; }

        public string ImageExtIcon { get; set; }

        public string ImageTypeIcon { get; set; }

        public int TotalPageCount { get; set; }

        /// <summary>
        /// Starts empty, so counting or looping over pages needs no null check.
        /// </summary>
        public List<ImageInfo> FileUrls { get; set; } = new List<ImageInfo>();

        public bool IsLecture { get; set; }

        public bool IsMivevo { get; set; }

        public bool IsDownLoad { get; set; }

        public bool IsReviewAll { get; set; }

        public bool IsExistLocal { get; set; }

        public bool IsShowPreviewAllTip { get; set; }

        public bool IsShowInsertAllbBtn { get; set; }
    }

    /// <summary>
    /// 预览的一页图片
    /// </summary>
    public class ImageInfo
    {
        /// <summary>
        /// 页码，从 1 开始
        /// </summary>
        public string Index { get; set; }

        public string FileUrl { get; set; }
    }

    /// <summary>
    /// 预览接口的返回
    /// </summary>
    public class ReturnPreviewDto
    {
        public PreviewInfoDto PreviewInfo { get; set; }
    }

    public class PreviewInfoDto
    {
        public List<PreviewFileInfoDto> PreviewFileInfos { get; set; } = new List<PreviewFileInfoDto>();
    }

    public class PreviewFileInfoDto
    {
        /// <summary>
        /// Nullable, so a file entry without an Id reads as null rather than 0.
        /// </summary>
        public int? FileId { get; set; }

        public int PageCount { get; set; }

        /// <summary>
        /// Unlike the other lists here, this one has no initializer, so it is null when the reply
        /// omits it.
        /// </summary>
        public List<PreviewUnitDto> PreviewUnitList { get; set; }
    }

    public class PreviewUnitDto
    {
        public string FileUrl { get; set; }
    }
}
