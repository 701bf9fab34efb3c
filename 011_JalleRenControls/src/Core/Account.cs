using System.Collections.Generic;
using System.Threading.Tasks;
using JalleRen.Core;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Logger;
using log4net;
using Newtonsoft.Json;

namespace JalleRen.Controls.Core
{
    /// <summary>
    /// Sign-in of the login control against the web API (JalleRenUrl.ApiUrl): the OAuth token by
    /// password, saved refresh token or web-login ticket, and the captcha the account check asks for.
    /// The token goes on through LoginWebControl.AccessTokenHandle to whoever hosts the control.
    /// </summary>
    public class Account
    {
        private const string ClientId = "YOUR_CLIENT_ID";
        private const string ClientSecret = "YOUR_CLIENT_SECRET";

        private readonly RestSharpUtil restSharpUtil = new RestSharpUtil(JalleRenUrl.ApiUrl, false);

        public static Account Inst { get; } = new Account();

        public ILog Log { get; } = JalleRenLogManager.DefaultLogger;

        /// <summary>
        /// The captcha of the last failed account check, or of the last refresh; null when none is asked for.
        /// </summary>
        public CaptchaVerifyResult CaptchaVerifyResult { get; private set; }

        /// <summary>
        /// 换一张验证码
        /// </summary>
        public void RefreshVerificationCode()
        {
            var result = restSharpUtil.Get<ResponseResult<CaptchaVerifyResult>>("ibook/user/captcha/refresh");
            CaptchaVerifyResult = result?.Body;
        }

        /// <summary>
        /// A password login first checks the account with the captcha typed (ibook/user/validate);
        /// when that fails, the result carries a Body (an empty token) if the check sent a captcha,
        /// which is then in CaptchaVerifyResult. For a refresh-token or ticket login, password holds
        /// the refresh token or the ticket.
        /// </summary>
        public async Task<ResponseResult<Token>> LoginAsync(string username, string password, LoginType loginType, string captchaText, string ticket, string captchaType)
        {
            var body = new Dictionary<string, string> { { "client_id", ClientId }, { "client_secret", ClientSecret } };
            switch (loginType)
            {
                case LoginType.Password:
                    var check = await restSharpUtil.PostAsFormDataAsync<ResponseResult<CaptchaVerifyResult>>("ibook/user/validate", new Dictionary<string, string>
                    {
                        { "username", username }, { "password", password }, { "ticket", ticket }, { "captchaType", captchaType }, { "captchaText", captchaText }
                    }).ConfigureAwait(false);
                    if (check == null || !check.BizSuccess)
                    {
                        CaptchaVerifyResult = check?.Body;
                        return new ResponseResult<Token> { Code = check?.Code ?? 0, Message = check?.Message, Body = check?.Body == null ? null : new Token() };
                    }
                    body.Add("grant_type", "password");
                    body.Add("username", username);
                    body.Add("password", password);
                    break;
                case LoginType.RefreshToken:
                    body.Add("grant_type", "refresh_token");
                    body.Add("refresh_token", password);
                    break;
                case LoginType.Ticket:
                    body.Add("grant_type", "ticket");
                    body.Add("username", username);
                    body.Add("ticket", password);
                    break;
            }

            var token = await restSharpUtil.PostAsFormDataAsync<TokenReply>("ibook/oauth/token", body).ConfigureAwait(false);
            if (string.IsNullOrEmpty(token?.AccessToken))
            {
                return new ResponseResult<Token> { Message = token?.ErrorDescription };
            }
            return new ResponseResult<Token> { Success = true, Body = token };
        }

        /// <summary>
        /// 记录一次登录（用保存的刷新令牌登录时）
        /// </summary>
        public Task AddLoginRecordAsync(string accessToken)
        {
            return restSharpUtil.PostAsFormDataAsync<ResponseResult>("ibook/api/user/login-record", new { access_token = accessToken });
        }

        /// <summary>
        /// The token endpoint answers a token, or an OAuth error with its description.
        /// </summary>
        private class TokenReply : Token
        {
            [JsonProperty("error_description")]
            public string ErrorDescription { get; set; }
        }
    }
}
