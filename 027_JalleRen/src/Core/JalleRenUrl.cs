/*
 * Resolves the base addresses the client uses: API, lecture, single sign-on login and local web
 * pages. Each getter reads a key from a configuration section and falls back to a built-in default
 * when the value is blank. ApiUrl, LectureUrl and WebLoginUrl keep their first result in a static
 * field, while the web-host getters read configuration on every call. ChangeUrl picks a different
 * base at run time, and BuildAbstractUrl prefixes a relative path with the base for a client
 * source.
 */
using JalleRen.Core.Configuration;
using JalleRen.Core.Enums;
using JalleRen.Core.Util;

// ReSharper disable once CheckNamespace
namespace JalleRen.Core
{
    public class JalleRenUrl
    {
        /// <summary>
        /// 默认API地址
        /// </summary>
        private const string DefaultApiUrl = "https://api.example";

        /// <summary>
        /// 默认备课地址
        /// </summary>
        private const string DefaultLectureUrl = "https://lecture.example";

        /// <summary>
        /// 默认单点登录服务
        /// </summary>
        private const string DefaultSsoUrl = "https://sso.example";


        /// <summary>
        /// 班级端页面地址
        /// </summary>
        public static readonly string ClassLocalPageRoute = "/vue-jalleren";

        /// <summary>
        /// 备课端页面地址
        /// </summary>
        public static readonly string LectureLocalPageRoute = "/vue-easy-beike";


        public static readonly string LocalPageHost = $"http://127.0.0.1:{NginxUtil.WebPort}";

        private static string apiUrl;

        private static string lectureUrl;

        private static string webLoginUrl;

        /// <summary>
        /// Set only by ChangeUrl; while it is null or blank, ApiBaseUrl falls back to ApiUrl.
        /// </summary>
        private static string apiBaseUrl;

        /// <summary>
        /// 请求API接口的网址
        /// </summary>
        public static string ApiUrl
        {
            get
            {
                // Whitespace counts as unset, but GetApiUrl never returns blank, so configuration
                // is read once and later reads return the cached value.
                if (!string.IsNullOrWhiteSpace(apiUrl))
                    return apiUrl;

                apiUrl = GetApiUrl();
                return apiUrl;
            }
        }


        /// <summary>
        /// 服务接口地址：只有 MIVEVO_API 一项设置，即 ApiUrl
        /// </summary>
        public static string ServiceApiBaseUrl => ApiUrl;

        /// <summary>
        /// 网关接口地址：同样取 ApiUrl
        /// </summary>
        public static string ApiGatewayUrl => ApiUrl;

        /// <summary>
        /// ChangeUrl 选定的接口地址，未选定时为 ApiUrl
        /// </summary>
        public static string ApiBaseUrl => string.IsNullOrWhiteSpace(apiBaseUrl) ? ApiUrl : apiBaseUrl;

        /// <summary>
        /// 选定接口地址；给出 apiUrl 时 ApiUrl 也换成它
        /// </summary>
        public static void ChangeUrl(string baseUrl, string apiUrl = null)
        {
            // Assigned even when null, so ChangeUrl(null) makes ApiBaseUrl fall back to ApiUrl
            // again.
            apiBaseUrl = baseUrl;
            // A blank apiUrl leaves the cached ApiUrl untouched. A non-blank one also moves
            // ServiceApiBaseUrl and ApiGatewayUrl, but a WebLoginUrl that is already built keeps
            // the old address.
            if (!string.IsNullOrWhiteSpace(apiUrl))
            {
                JalleRenUrl.apiUrl = apiUrl;
            }
        }

        /// <summary>
        /// 请求备课端的网址
        /// </summary>
        public static string LectureUrl
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(lectureUrl))
                    return lectureUrl;

                lectureUrl = GetLectureUrl();
                return lectureUrl;
            }
        }

        /// <summary>
        /// 本地备课端网址
        /// </summary>
        public static string LectureLocalWebUrl => GetLectureWebHost();


        /// <summary>
        /// web浏览器登录网址
        /// </summary>
        public static string WebLoginUrl
        {
            get
            {
                // Built once from ApiUrl and the SSO setting, then reused, so later ChangeUrl
                // calls do not alter a value that is already built.
                if (string.IsNullOrWhiteSpace(webLoginUrl))
                {
                    string sso = JalleRenConfiguration.JalleRenServer.GetStringValue("SSO");
                    if (string.IsNullOrWhiteSpace(sso))
                    {
                        sso = DefaultSsoUrl;
                    }

                    string apiUrlEncode = System.Web.HttpUtility.UrlEncode(ApiUrl + "/login.html?type=qrcode&platformValidate=false");
                    // There are three nested layers; with API address A and SSO address S the
                    // result is A/ibook/users/logout?url= followed by the encoded
                    // S/login?...&service= part, which holds A/login.html?... already encoded
                    // once, so the innermost login page ends up encoded twice.
                    string ssoEncode = System.Web.HttpUtility.UrlEncode(sso + "/login?dialogTheme=true&loginStyle=3&service=" + apiUrlEncode);
                    webLoginUrl = ApiUrl + "/ibook/users/logout?url=" + ssoEncode;
                }

                return webLoginUrl;
            }
        }


        /// <summary>
        /// Reads configuration on every call with no caching; the ApiUrl property is the cached
        /// path.
        /// </summary>
        public static string GetApiUrl()
        {
            string apiUrl = JalleRenConfiguration.JalleRenServer.GetStringValue("MIVEVO_API");
            if (string.IsNullOrWhiteSpace(apiUrl))
            {
                apiUrl = DefaultApiUrl;
            }
            return apiUrl;
        }


        /// <summary>
        /// 最终网页页面接口
        /// </summary>
        /// <returns></returns>
        public static string GetClassWebHost()
        {
            // Reads WebHost from the JalleRenServer section, while GetLectureWebHost reads the
            // same key name from AlneTro.
            string webHost = JalleRenConfiguration.JalleRenServer.GetStringValue("WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                webHost = LocalPageHost + ClassLocalPageRoute;
            }

            return webHost;
        }


        /// <summary>
        /// 获取备课端网址
        /// </summary>
        /// <returns></returns>
        private static string GetLectureUrl()
        {
            string lectureUrl = JalleRenConfiguration.AlneTro.GetStringValue("Lecture");
            if (string.IsNullOrWhiteSpace(lectureUrl))
            {
                lectureUrl = DefaultLectureUrl;
            }

            return lectureUrl;
        }


        /// <summary>
        /// 获取备课端网页地址
        /// </summary>
        /// <returns></returns>
        private static string GetLectureWebHost()
        {
            string webHost = JalleRenConfiguration.AlneTro.GetStringValue("WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                webHost = LocalPageHost + LectureLocalPageRoute;
            }

            return webHost;
        }


        /// <summary>
        /// 构建请求URL
        /// </summary>
        /// <returns></returns>
        public static string BuildAbstractUrl(ClientSource source, string relativeUrl)
        {
            switch (source)
            {
                case ClientSource.LAUNCHER:
                    return LectureUrl + relativeUrl;
                case ClientSource.JALLEREN:
                    return ApiUrl + relativeUrl;
            }

            return "";
        }
    }
}
