namespace Lecture.Model.Document
{
    /// <summary>
    /// Pairs the saved file name with the address it is fetched from.
    /// </summary>
    public class DocumentDownloadInfo
    {
        /// <summary>
        /// x下载之后的文件名
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// 文件下载地址
        /// </summary>
        public string Url { get; set; }
    }
}
