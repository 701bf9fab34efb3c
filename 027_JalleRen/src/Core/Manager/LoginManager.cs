using System.Collections.Generic;
using JalleRen.Core.Configuration;
using Newtonsoft.Json;

namespace JalleRen.Core.Manager
{
    /// <summary>
    /// 登录过的账号：用户名及其保存的刷新令牌（未保存时为空串），以 JSON 存在应用配置的 loginAccount 值里。
    /// </summary>
    public static class LoginManager
    {
        private const string LoginAccountValueName = "loginAccount";

        public static Dictionary<string, string> LoadLoginAccount(SubConfigurationType subConfigurationType)
        {
            string json = new JalleRenConfiguration(subConfigurationType).GetStringValue(LoginAccountValueName);
            if (string.IsNullOrEmpty(json))
            {
                // A missing or empty value gives an empty dictionary, so callers can add to it
                // directly.
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }

        /// <summary>
        /// Adds the account or replaces its stored refresh token.
        /// </summary>
        public static void AddLoginAccount(SubConfigurationType subConfigurationType, string userName, string refreshToken)
        {
            var accounts = LoadLoginAccount(subConfigurationType);
            // The indexer overwrites, so a repeated user name keeps one entry and the last token
            // wins. A null userName throws.
            accounts[userName] = refreshToken;
            // The whole dictionary is read and written back on every call.
            new JalleRenConfiguration(subConfigurationType).SetValue(LoginAccountValueName, JsonConvert.SerializeObject(accounts));
        }
    }
}
