/*
 * Builds and opens the URLs for the lecture site. When a user and an access token are present, a
 * target URL is wrapped in a logout request. That request carries an SSO redirect with the token
 * and the original target. The Jump methods choose a target from AppSetting and hand it to
 * OpenWebBrowser, which starts it through ProcessUtil.
 */
using JalleRen.Core.Helpers;
using System;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// SSO登录帮助类
    /// </summary>
    public static class SSOHelper
    {
        /// <summary>
        /// 获取访问令牌
        /// </summary>
        private static string AccessToken
        {
            // This is null when no token is cached, and the caller treats null the same as an
            // empty string.
            get { return ThreadCache.CurrToken?.AccessToken; }
        }

        /// <summary>
        /// 获取跳转备课地址
        /// </summary>
        /// <param name="lectureUrl"></param>
        /// <returns></returns>
        public static string GetLectureSSOUrl(this string lectureUrl)
        {
            // Without a user or a token, the URL is returned as given, and the browser opens it
            // without SSO.
            if (ThreadCache.CurrUser == null
                || string.IsNullOrEmpty(AccessToken))
            {
                return lectureUrl;
            }

            // The target is encoded once inside the redirect URL.
            String ssoRdrectUrl = AppSetting.Lecture + "/ibook/sso/redirect?access_token=" + AccessToken
                + "&url=" + ValvoroUtil.UrlEncode(lectureUrl);

            // The whole redirect URL is encoded again as the logout url parameter, so the original
            // target ends up encoded twice.
            var url = AppSetting.Lecture + "/ibook/users/logout?logout_sso=true&url=" + ValvoroUtil.UrlEncode(ssoRdrectUrl);

            return url;
        }

        /// <summary>
        /// 打开页面
        /// </summary>
        /// <param name="url"></param>
        public static void OpenWebBrowser(string url)
        {
            if (String.IsNullOrWhiteSpace(url))
            {
                return;
            }

            // Null, empty and whitespace-only URLs never reach this call.
            ProcessUtil.AsyncRunApp(url, "", "", true);
        }

        /// <summary>
        /// 跳转备课
        /// </summary>
        public static void JumpLecture()
        {
            String url = GetLectureSSOUrl(AppSetting.Lecture);
            OpenWebBrowser(url);
        }

        /// <summary>
        /// 跳转下载
        /// </summary>
        public static void JumpDownload()
        {
            string url = string.Empty;
            // CurrUser must be non-null here, because it is read without a check. This download
            // URL is opened without SSO wrapping, unlike in JumpLecture and JumpExchange.
            if (ThreadCache.CurrUser.IsEKTAuthority)
            {
                url = AppSetting.MIVEVO_API + "/official/eclass/download";
            }
            else
            {
                url = AppSetting.Lecture + "/index.html#/download";
            }

            OpenWebBrowser(url);
        }

        /// <summary>
        /// 兑换
        /// </summary>
        public static void JumpExchange()
        {
            string url = AppSetting.Lecture + "/index.html#/bean?tab=2&scene=client";
            // Because this is the extension form, the exchange page goes through the same SSO
            // wrapping as JumpLecture.
            OpenWebBrowser(url.GetLectureSSOUrl());
        }

    }
}
