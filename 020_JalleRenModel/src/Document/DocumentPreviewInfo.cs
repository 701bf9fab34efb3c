using System.Collections.Generic;

namespace JalleRen.Model.Document
{
    /// <summary>
    /// 生成的预览数据
    /// </summary>
    public class DocumentPreviewInfo
    {
        /// <summary>
        /// 课堂上生成的资料ID
        /// </summary>
        public int ArchiveId { get; set; }
        /// <summary>
        /// 文档预览信息
        /// </summary>
        public PreviewInfo PreviewInfo { get; set; }
        /// <summary>
        /// 视频预览信息
        /// </summary>
        public VideoPreview VideoPreview { get; set; }
    }

    /// <summary>
    /// 预览器返回信息
    /// </summary>
    public class PreviewInfo
    {
        /// <summary>
        /// 预览器生成的文件预览结果
        /// </summary>
        public List<PreviewFileInfo> PreviewFileInfos { get; set; }
    }

    /// <summary>
    /// 预览器生成的文件预览结果
    /// </summary>
    public class PreviewFileInfo
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件后缀名
        /// </summary>
        public string Extension { get; set; }
        /// <summary>
        /// 文件页数 
        /// 文件为TXT时，预览器为其生成了N个供预览用的文档,所以页码非1
        /// </summary>
        public int PageCount { get; set; }
        /// <summary>
        /// 预览器生成的预览文件 
        /// </summary>
        public List<PreviewUnit> PreviewUnitList { get; set; }
    }

    /// <summary>
    /// 预览器生成的预览文件的详情
    /// </summary>
    public class PreviewUnit
    {
        /// <summary>
        /// Page size of one preview unit.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }

        public string FileUrl { get; set; }
    }

    /// <summary>
    /// 课堂资料
    /// </summary>
    public class ResourcePreviewInfo
    {
        /// <summary>
        /// Wraps a document preview for classroom material.
        /// </summary>
        public DocumentPreviewInfo Document { get; set; }
    }

    /// <summary>
    /// 视频生成的预览数据
    /// </summary>
    public class VideoPreview
    {
        public string CoverUrl { get; set; }
        /// <summary>
        /// The property names duration and videoId stay lower-case as they appear in the payload.
        /// </summary>
        public double duration { get; set; }
        public string PlayAuth { get; set; }
        public string videoId { get; set; }
    }
}
