namespace JalleRen.Model.Document
{
    /// <summary>
    /// 文档
    /// </summary>
    public class Document
    {
        /// <summary>
        /// 文档的档案ID【此档案ID仅由本地生成】
        /// </summary>
        public int ArchiveId { get; set; }
        /// <summary>
        /// 提供商
        /// </summary>
        public string Provider { get; set; }
        /// <summary>
        /// 服务类型ID(如电子课本ID、音频书ID、教辅ID等)
        /// </summary>
        public string ServiceType { get; set; }
    }
}
