/*
 * Holds the OAuth token reply. The JsonProperty attributes map its snake_case JSON keys onto these
 * properties when Newtonsoft.Json reads or writes it.
 */
using Newtonsoft.Json;

namespace JalleRen.Core.Model.Account
{
    /// <summary>
    /// OAuth 令牌（/ibook/oauth/token）
    /// </summary>
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// 有效期，秒
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }
    }
}
