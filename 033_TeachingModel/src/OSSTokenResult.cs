/*
 * Holds the values of an OSS upload token, all as plain strings, so the expiry is also text rather
 * than a date or number.
 */
namespace Teaching.Model
{
    /// <summary>
    /// OSS上传的Token值
    /// </summary>
    public class OSSTokenResult
    {
        public string Accessid { get; set; }
        public string Policy { get; set; }
        public string Signature { get; set; }
        public string Dir { get; set; }
        public string Host { get; set; }
        public string Expire { get; set; }
        public string Callback { get; set; }
    }
}
