/*
 * Extension methods that wrap a URL in the server's SSO redirect and logout endpoints using the
 * current access token, plus a helper that strips the scheme. When the user is logged off, the API
 * URL is empty or there is no token, the URL is returned unchanged.
 */
using JalleRen.Core;
using System;


namespace AlneTro.Core.Helpers
{
    public static class SSOHelper
    {
        private static string AccessToken
        {
            get
            {
                return Account.Inst?.AccessToken;
            }
        }

        public static string GetSSO(this string sourceUrl)
        {
            if(!App.GetCurrentApp().IsLogon || string.IsNullOrEmpty(JalleRenUrl.ApiUrl) || string.IsNullOrEmpty(AccessToken))
            {
                return sourceUrl;
            }
            // The target is URL-encoded into the redirect call, and that whole redirect is encoded
            // again as the url parameter of the logout call, which here passes logout_sso=false.
            var url = $"{JalleRenUrl.ApiUrl}/ibook/sso/redirect?access_token={AccessToken}&url={ValvoroUtil.UrlEncode(sourceUrl)}";
            return $"{JalleRenUrl.ApiUrl}/ibook/users/logout?logout_sso=false&url={ValvoroUtil.UrlEncode(url)}";
        }

        public static string GetLectureSSOUrl(this string lectureUrl)
        {
            if (!App.GetCurrentApp().IsLogon || string.IsNullOrEmpty(JalleRenUrl.ApiUrl) || string.IsNullOrEmpty(AccessToken))
            {
                return lectureUrl;
            }
            // Adds a third level: the lecture site's own redirect wraps lectureUrl, and the outer
            // logout call passes logout_sso=true.
            var jumpUrl = JalleRenUrl.LectureUrl + "/ibook/sso/redirect?url=" + ValvoroUtil.UrlEncode(lectureUrl);
            var url = $"{JalleRenUrl.ApiUrl}/ibook/sso/redirect?access_token={AccessToken}&url={ValvoroUtil.UrlEncode(jumpUrl)}";
            return $"{JalleRenUrl.ApiUrl}/ibook/users/logout?logout_sso=true&url={ValvoroUtil.UrlEncode(url)}";
        }

        public static string GetHost(this string url)
        {
            if(string.IsNullOrEmpty(url)) 
                return url;
            if (url.StartsWith("http://"))
                return url.Replace("http://","");
            if(url.StartsWith("https://"))
                return url.Replace("https://","");
            return url;
        }
    }
}
