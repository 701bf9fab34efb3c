namespace PowerPointAddIn.Model.Result
{
    /// <summary>
    /// 登录校验结果
    /// </summary>
    public class LoginVerifyResult
    {
    }
}
