namespace Teaching.ApiHub.Model
{
    /// <summary>
    /// ValidTime is compared with TimeUtil.GetNowTimeStamp(), with a 300000 margin taken as 5
    /// minutes. So it is read as a millisecond timestamp.
    /// </summary>
    public class NetPadCode
    {
        /// <summary>
        ///     网板授权码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        ///     授权类型
        /// </summary>
        public string Authority { get; set; }

        /// <summary>
        ///     有效期时间
        /// </summary>
        public long ValidTime { get; set; }
    }
}
