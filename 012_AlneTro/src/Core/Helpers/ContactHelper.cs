namespace AlneTro.Core.Helpers
{
    /// <summary>
    /// 客服联系方式
    /// </summary>
    public static class ContactHelper
    {
        /// <summary>
        /// 客服电话，取自设置 ContactNumber
        /// </summary>
        public static string ContactNumber => Properties.Settings.Default.ContactNumber;
    }
}
