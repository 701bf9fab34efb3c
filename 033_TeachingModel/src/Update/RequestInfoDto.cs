namespace Teaching.Model.Update
{
    /// <summary>
    /// Request the updater sends; Method holds "POST" or "GET" as text.
    /// </summary>
    public class RequestInfoDto
    {
        /// <summary>
        /// 请求地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 请求体
        /// </summary>
        public string Parmas { get; set; }

        /// <summary>
        /// 客户端信息
        /// </summary>
        public string ClientInfo { get; set; }

        /// <summary>
        /// Post Get 表示 请求方式
        /// 值设置为 POST 或 GET
        /// </summary>
        public string Method { get; set; }
    }
}
