using System;
using System.Linq;
using System.Threading.Tasks;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Util;
using Microsoft.Win32;

namespace JalleRen.Core.Managers
{
    /// <summary>
    /// 登录用户的 OAuth 令牌：保存令牌与到期时间，快到期时通过刷新回调换新，并把令牌写给备课插件
    /// </summary>
    public class TokenManager
    {
        /// <summary>
        /// 到期前多少秒开始刷新
        /// </summary>
        private const long RefreshAheadSeconds = 300;

        /// <summary>
        /// 备课插件读取的注册表项，每个值为 "lectureId=…&amp;access_token=…&amp;refresh_token=…&amp;expires_in=…"
        /// </summary>
        private const string AddInKeyName = @"SOFTWARE\IxroRia\PrepareLesson\SET";

        public static TokenManager Inst { get; } = new TokenManager();

        private readonly object locker = new object();
        private string accessToken;
        private string refreshToken;
        private int expires;
        private long expireTimeStamp;
        private Func<string, Task<Token>> refreshFunc;

        /// <summary>
        /// 初始化令牌
        /// </summary>
        /// <param name="expiresIn">有效期，秒</param>
        /// <param name="refresh">用刷新令牌换新令牌，失败时返回 null</param>
        public void Init(string accessToken, string refreshToken, int expiresIn, Func<string, Task<Token>> refresh)
        {
            // Under the lock, so Init and Refresh never interleave their field writes.
            lock (locker)
            {
                refreshFunc = refresh;
                SetToken(accessToken, refreshToken, expiresIn);
            }
        }

        /// <summary>
        /// 获取访问令牌，快到期时先刷新
        /// </summary>
        public string GetAccessToken()
        {
            // This check runs without the lock. Refresh repeats it under the lock, so callers
            // arriving together refresh only once.
            if (IsShouldRefresh())
            {
                Refresh();
            }
            // When the refresh fails, the old token is still returned.
            return accessToken;
        }

        public string GetRefreshToken()
        {
            return refreshToken;
        }

        /// <summary>
        /// 有效期，秒
        /// </summary>
        public int GetExpires()
        {
            return expires;
        }

        /// <summary>
        /// 到期时间戳，秒
        /// </summary>
        public long GetExpireTimeStamp()
        {
            return expireTimeStamp;
        }

        /// <summary>
        /// 是否该刷新令牌：已登录且离到期不足 5 分钟
        /// </summary>
        public bool IsShouldRefresh()
        {
            // An empty refresh token means never refresh. With expiry at 1000: at now 700, 300 s
            // remain and it refreshes; at now 699, 301 s remain and it does not.
            return !string.IsNullOrEmpty(refreshToken) && expireTimeStamp - TimeUtil.GetNowTimeSecond() <= RefreshAheadSeconds;
        }

        /// <summary>
        /// 把当前令牌写入备课插件的每个课件项
        /// </summary>
        public void RefreshAddInToken()
        {
            // Opened writable. A missing key means nothing is written.
            using (var key = Registry.CurrentUser.OpenSubKey(AddInKeyName, true))
            {
                if (key == null)
                {
                    return;
                }
                foreach (var name in key.GetValueNames())
                {
                    // Only values with a lectureId part are rewritten; all their other parts are
                    // replaced by the current tokens.
                    var lecture = key.GetValue(name)?.ToString().Split('&').FirstOrDefault(s => s.StartsWith("lectureId="));
                    if (lecture != null)
                    {
                        // expires_in carries the absolute expiry time stamp in seconds, not the
                        // lifetime.
                        key.SetValue(name, $"{lecture}&access_token={accessToken}&refresh_token={refreshToken}&expires_in={expireTimeStamp}");
                    }
                }
            }
        }

        private void Refresh()
        {
            lock (locker)
            {
                if (!IsShouldRefresh() || refreshFunc == null)
                {
                    return;
                }
                // Blocks until the refresh finishes; other callers wait at the lock meanwhile.
                var token = refreshFunc(refreshToken).GetAwaiter().GetResult();
                // On failure the old token is kept, and the next GetAccessToken tries again.
                if (token == null || string.IsNullOrEmpty(token.AccessToken))
                {
                    return;
                }
                SetToken(token.AccessToken, token.RefreshToken, token.ExpiresIn);
            }
            // Runs outside the lock, and only after a successful refresh; the early returns skip
            // it.
            RefreshAddInToken();
        }

        private void SetToken(string accessToken, string refreshToken, int expiresIn)
        {
            this.accessToken = accessToken;
            this.refreshToken = refreshToken;
            expires = expiresIn;
            // For example, now 1,000,000 with expiresIn 7200 gives 1,007,200.
            expireTimeStamp = TimeUtil.GetNowTimeSecond() + expiresIn;
        }
    }
}
