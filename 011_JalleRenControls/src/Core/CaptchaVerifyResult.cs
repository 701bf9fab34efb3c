namespace JalleRen.Controls.Core
{
    /// <summary>
    /// 图形验证码：图片（base64）及随下次登录提交的票据和类型
    /// </summary>
    public class CaptchaVerifyResult
    {
        public string Ticket { get; set; }

        public string Type { get; set; }

        public string Picture { get; set; }
    }
}
