/*
 * Pairs a download file name with its URL; both start null.
 */
namespace JalleRen.Model.Document
{
    /// <summary>
    /// 音频书下载结果
    /// </summary>
    public class DocumentDownloadInfo
    {
        public string Filename { get; set; }
        public string Url { get; set; }

        public DocumentDownloadInfo()
        {
        }
    }
}
