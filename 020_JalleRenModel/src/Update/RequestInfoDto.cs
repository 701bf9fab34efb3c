namespace JalleRen.Model.Update
{
    /// <summary>
    /// 请求参数
    /// </summary>
    public class RequestInfoDto
    {
        /// <summary>
        /// 检查更新请求地址
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 检查更新请求参数
        /// </summary>
        public string Parmas { get; set; }
        /// <summary>
        /// 客户端标识参数
        /// </summary>
        public string ClientInfo { get; set; }
        /// <summary>
        /// 请求方式
        /// </summary>
        public string Method { get; set; }
    }
}
