using System.Collections.Generic;

namespace Teaching.Model.Document
{
    /// <summary>
    /// One resource's preview; document pages and video info sit side by side and either may be
    /// absent.
    /// </summary>
    public class DocumentPreviewInfo
    {
        /// <summary>
        /// 定制资源服务资源目录ID
        /// </summary>
        public int ArchiveId { get; set; }
        /// <summary>
        /// 预览的资源文件信息
        /// </summary>        
        public PreviewInfo PreviewInfo { get; set; }

        /// <summary>
        /// 视频资源信息
        /// </summary>
        public VideoPreview VideoPreview { get; set; }
    }

    /// <summary>
    /// 预览的文件信息
    /// </summary>
    public class PreviewInfo
    {
        /// <summary>
        /// One entry per file; the list may be null when none is sent.
        /// </summary>
        public List<PreviewFileInfo> PreviewFileInfos { get; set; }
    }

    /// <summary>
    /// 每个文件的预览
    /// </summary>
    public class PreviewFileInfo
    {
        /// <summary>
        /// 实际的文件名称（含扩展名）
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 扩展名
        /// </summary>
        public string Extension { get; set; }
        /// <summary>
        /// 页数
        /// </summary>
        public int PageCount { get; set; }
        /// <summary>
        /// 文件预览单位列表
        /// </summary>
        public List<PreviewUnit> PreviewUnitList { get; set; }
    }

    /// <summary>
    /// 单位预览信息，每个页面就对应一个此类的列表，word等独立文件就对应一个此类
    /// </summary>
    public class PreviewUnit
    {
        /// <summary>
        /// 页面宽度
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 页面高度
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// 文件url
        /// </summary>
        public string FileUrl { get; set; }
    }

    /// <summary>
    /// 资源预览信息
    /// </summary>
    public class ResourcePreviewInfo
    {
        /// <summary>
        /// Wrapper matching a response that nests the preview under Document.
        /// </summary>
        public DocumentPreviewInfo Document { get; set; }
    }

    /// <summary>
    /// Video preview data; duration is in seconds and two members keep lowercase names.
    /// </summary>
    public class VideoPreview
    {
        /// <summary>
        /// 视频封面url
        /// </summary>
        public string CoverUrl { get; set; }
        /// <summary>
        /// 视频时长（s）
        /// </summary>
        public double duration { get; set; }
        /// <summary>
        /// 视频播放凭证
        /// </summary>
        public string PlayAuth { get; set; }
        /// <summary>
        /// 视频id
        /// </summary>
        public string videoId { get; set; }
    }

}
