namespace JalleRen.Core.Model.UserService
{   
    /// <summary>
    /// 产品权限类型
    /// </summary>
    public enum UserServiceProductType
    {
        /// <summary>
        /// 易课堂
        /// </summary>
        EKT =0
    }

    /// <summary>
    /// 服务类型
    /// </summary>
    public enum EKTServiceType
    {
        /// <summary>
        /// The numbers here differ from the EKT_CXB value of 4 in the authority type, so mapping
        /// between them must be done explicitly.
        /// </summary>
        EKT_CXB = 0, 
        EKT_HDB=1
    }
}
