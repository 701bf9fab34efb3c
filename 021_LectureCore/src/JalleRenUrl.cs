/*
 * Resolves the base addresses the client talks to: remote API and lecture servers, local web page
 * hosts, and an SSO login address. Each value is read from one of two configuration sections. When
 * the setting is missing or blank, a built-in default is used instead. TeachingApiUrl, LectureUrl
 * and WebLoginUrl are computed on first read and held in static fields. The local web host getters
 * re-read configuration on every call. WebLoginUrl, BuildAbstractUrl and GetEnvironmentType all
 * build on the cached TeachingApiUrl.
 */
using JalleRen.Core.Configuration;
using JalleRen.Core.Enums;
using JalleRen.Core.Util;
using System;

namespace Lecture.Core
{
    public class JalleRenUrl
    {
        public static  readonly string ClassLocalPageRoute = "/vue-jalleren";

        public static  readonly string LectureLocalPageRoute = "/vue-easy-beike";

        /// <summary>
        /// Computed once when the type is initialized, so the port read from NginxUtil.WebPort at
        /// that moment stays fixed for the process.
        /// </summary>
        public static readonly string LocalPageHost = string.Format("http://127.0.0.1:{0}", NginxUtil.WebPort);

        private const string DefaultTeachingApiUrl = "https://e.teaching.example";

        private const string DefaultLectureUrl = "https://lecture.example";

        private const string DefaultSsoUrl = "https://sso.example";

        private static  string teachingApiUrl;

        private static  string lectureUrl;

        private static  string webLoginUrl;

        public static  string TeachingApiUrl
        {
            get
            {
                // The check is for blank rather than null, so an empty cached value would be
                // resolved again; GetApiUrl never returns blank because it falls back to its
                // default.
                if (string.IsNullOrWhiteSpace(teachingApiUrl))
                {
                    teachingApiUrl = GetApiUrl();
                }
                return teachingApiUrl;
            }
        }

        public static  string LectureUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(lectureUrl))
                {
                    lectureUrl = GetLectureUrl();
                }
                return lectureUrl;
            }
        }

        /// <summary>
        /// Not cached: each read queries the AlneTro section again.
        /// </summary>
        public static  string LectureLocalWebUrl => GetLectureWebHost();

        public static string WebLoginUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(webLoginUrl))
                {
                    string sso = JalleRenConfiguration.JalleRenServer.GetStringValue("SSO");
                    if (string.IsNullOrWhiteSpace(sso))
                    {
                        sso = DefaultSsoUrl;
                    }

                    // The service URL is encoded here and again when the whole SSO address is
                    // encoded, so it reaches the logout url parameter encoded twice.
                    string service = System.Web.HttpUtility.UrlEncode(TeachingApiUrl + "/login.html?type=qrcode&platformValidate=false");
                    string url = System.Web.HttpUtility.UrlEncode(sso + "/login?dialogTheme=true&loginStyle=3&service=" + service);
                    // The result is cached after the first build, so configuration changes to SSO
                    // or MIVEVO_API after that are not picked up.
                    webLoginUrl = TeachingApiUrl + "/ibook/users/logout?url=" + url;
                }
                return webLoginUrl;
            }
        }

        public static string GetApiUrl()
        {
            string apiUrl = JalleRenConfiguration.JalleRenServer.GetStringValue("MIVEVO_API");
            if (string.IsNullOrWhiteSpace(apiUrl))
            {
                apiUrl = DefaultTeachingApiUrl;
            }
            return apiUrl;
        }

        public static  string GetClassWebHost()
        {
            string webHost = JalleRenConfiguration.JalleRenServer.GetStringValue("WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                webHost = LocalPageHost + ClassLocalPageRoute;
            }
            return webHost; 
        }

        private static string GetLectureUrl()
        {
            string apiUrl = JalleRenConfiguration.AlneTro.GetStringValue("Lecture");
            if (string.IsNullOrWhiteSpace(apiUrl))
            {
                apiUrl = DefaultLectureUrl;
            }
            return apiUrl;
        }

        private static  string GetLectureWebHost()
        {
            string webHost = JalleRenConfiguration.AlneTro.GetStringValue("WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                webHost = LocalPageHost + LectureLocalPageRoute;
            }
            return webHost;
        }

        public static string BuildAbstractUrl(ClientSource source, string relativeUrl)
        {
            if (source == ClientSource.LAUNCHER)
            {
                return LectureUrl + relativeUrl;
            }

            if (source == ClientSource.JALLEREN)
            {
                return TeachingApiUrl + relativeUrl;
            }

            return "";
        }

        public static EnvironmentType GetEnvironmentType()
        {
            // The checks run in order, so an address with this prefix is Dev before the default
            // comparison is reached. With no MIVEVO_API setting the default address applies and
            // the result is Pro; any other address is Pre.
            if (TeachingApiUrl.ToLower().StartsWith("https://iclass"))
            {
                return EnvironmentType.Dev;
            }

            if (TeachingApiUrl.ToLower().StartsWith(DefaultTeachingApiUrl))
            {
                return EnvironmentType.Pro;
            }

            return EnvironmentType.Pre;
        }
    }
}
