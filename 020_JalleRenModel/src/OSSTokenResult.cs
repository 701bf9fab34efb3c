namespace JalleRen.Model
{
    /// <summary>
    /// 阿里云OSS上传token结果类
    /// </summary>
    public class OSSTokenResult
    {
        /// <summary>
        /// Access key id
        /// </summary>
        public string Accessid { get; set; }
        /// <summary>
        /// 上传策略
        /// </summary>
        public string Policy { get; set; }
        /// <summary>
        /// 权限所需要的签名
        /// </summary>
        public string Signature { get; set; }
        /// <summary>
        /// 上传路径
        /// </summary>
        public string Dir { get; set; }
        /// <summary>
        /// 上传地址
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// token过期时间
        /// </summary>
        public string Expire { get; set; }
        /// <summary>
        /// 回调设置
        /// </summary>
        public string Callback { get; set; }
    }
}
