namespace Teaching.Model.Document
{
    /// <summary>
    /// 资源下载信息
    /// </summary>
    public class DocumentDownloadInfo
    {
        /// <summary>
        /// 资源文件名
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// 资源下载地址
        /// </summary>
        public string Url { get; set; }
    }
}
