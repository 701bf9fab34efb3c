/*
 * Holds an invitation code, its authority and the ValidTime expiry that NetPadApi compares with
 * the current timestamp.
 */
namespace JalleRen.ApiHub.Model
{
    /// <summary>
    /// 网页画板邀请码
    /// </summary>
    public class NetPadCode
    {
        public string Code { get; set; }

        public string Authority { get; set; }

        public long ValidTime { get; set; }
    }
}
