namespace JalleRen.Controls.Core
{
    /// <summary>
    /// 登录方式：账号密码、保存的刷新令牌、网页登录的票据
    /// </summary>
    public enum LoginType
    {
        Password,
        RefreshToken,
        Ticket
    }
}
