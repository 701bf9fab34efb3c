namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 当前登录用户
    /// </summary>
    public class CurrUserDto
    {
        public string Id { get; set; }

        public string UserName { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 最大权限是否为 EKT 版本（权限类型大于等于 3）
        /// </summary>
        public bool IsEKTAuthority { get; set; }
    }

    /// <summary>
    /// 当前登录令牌
    /// </summary>
    public class CurrTokenDto
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        /// <summary>
        /// 取得令牌的时间，Unix 秒
        /// </summary>
        public long Time { get; set; }

        /// <summary>
        /// 有效期，秒
        /// </summary>
        public int Expires { get; set; }

        public void SetAccessToken(string accessToken, string refreshToken, int expires, string time)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            Expires = expires;
            Time = long.Parse(time);
        }
    }

    /// <summary>
    /// 机构给老师开放的功能
    /// </summary>
    public class OrganizatioPermissionDto
    {
        /// <summary>
        /// 资源库（TEACHER_RESOURCE）
        /// </summary>
        public bool IsResource { get; set; }

        /// <summary>
        /// 题库（TEACHER_QUESTION）
        /// </summary>
        public bool IsQuestion { get; set; }
    }
}
