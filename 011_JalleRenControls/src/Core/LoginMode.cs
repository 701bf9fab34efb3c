namespace JalleRen.Controls.Core
{
    /// <summary>
    /// 登录界面：账号密码或扫码
    /// </summary>
    public enum LoginMode
    {
        AccountPassword,
        QRCode
    }
}
