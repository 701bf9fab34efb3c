namespace BaseCore.Model.Authority
{
    /// <summary>
    /// 权限数据
    /// </summary>
    public enum AuthorityType
    {
        /// <summary>
        /// Distinct from BaseCore.Enums.AuthorityType, which shares the same name.
        /// </summary>
        BK_COMMON, BK_PERSONAL, BK_ENTERPRISE, EKT_CXB_CHILD, EKT_CXB, EKT_HDB
    }
    /// <summary>
    /// 试用或使用
    /// </summary>
    public enum Trail
    {
        TRAIL, USE
    }

    /// <summary>
    /// Stored as a byte. NONE is 0.
    /// </summary>
    public enum AuthVisibility : byte
    {
        /// <summary>
        /// 无
        /// </summary>
        NONE = 0,
        Hidden = 1,
        Collapsed = 2,
        DISABLE = 3
    }

    /// <summary>
    /// 授权服务
    /// </summary>
    public enum AuthoritySource
    {
        EKT,
        BK
    }
}
