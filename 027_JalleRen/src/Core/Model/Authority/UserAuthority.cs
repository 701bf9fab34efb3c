namespace JalleRen.Core.Model.Authority
{
    /// <summary>
    /// 用户的最大权限（ibook/api/app-common/user-max-authority）
    /// </summary>
    public class UserAuthority
    {
        /// <summary>
        /// 权限类型，EKT_CXB_CHILD（3）及以上为 EKT 版本
        /// </summary>
        public AuthorityType Type { get; set; }
    }
}
