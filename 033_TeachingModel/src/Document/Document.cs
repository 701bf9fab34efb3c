namespace Teaching.Model.Document
{
    /// <summary>
    /// 资源信息
    /// </summary>
    public class Document
    {
        /// <summary>
        ///资源id
        /// </summary>
        public int ArchiveId { get; set; }

        /// <summary>
        /// Provider and ServiceType are free strings, not the ResourceProvider enum.
        /// </summary>
        public string Provider { get; set; }

        public string ServiceType { get; set; }
    }
}
