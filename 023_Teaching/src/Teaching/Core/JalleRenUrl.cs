/*
 * Builds the server and local page addresses the client uses, reading each from configuration and
 * falling back to a built-in default when the value is missing or blank. The cloud, lecture and
 * web login addresses are computed on first access and cached in static fields for the rest of the
 * process. The two local web addresses are read from configuration again on each call. The cloud
 * address feeds the login address, request URL building and environment detection, so its
 * configured value decides all three.
 */
using System.Web;
using Teaching.Core.Configuration;
using Teaching.Core.Enums;
using Teaching.Core.Util;

namespace Teaching.Core
{
    /// <summary>
    /// Teaching服务端链接
    /// </summary>
    public class JalleRenUrl
    {
        /// <summary>
        /// 默认云服务地址
        /// </summary>
        private const string DefaultApiUrl = "https://cloud.example";

        /// <summary>
        /// 备课默认地址
        /// </summary>
        private const string DefaultLectureUrl = "https://lessons.example";

        /// <summary>
        /// 单点登录默认地址
        /// </summary>
        private const string DefaultSsoUrl = "https://login.example";

        /// <summary>
        /// 云服务地址
        /// </summary>
        private static string apiUrl;

        /// <summary>
        /// 备课地址
        /// </summary>
        private static string lectureUrl;

        /// <summary>
        /// Web登录页面地址
        /// </summary>
        private static string webLoginUrl;

        /// <summary>
        /// Teaching本地仓库主页地址
        /// </summary>
        public static readonly string ClassLocalPageRoute = "/vue-jalleren";

        /// <summary>
        /// 备课本地Web主页地址
        /// </summary>
        public static readonly string LectureLocalPageRoute = "/vue-easy-beike";

        /// <summary>
        /// 本地Web服务地址
        /// </summary>
        public static readonly string LocalPageHost = string.Format("http://127.0.0.1:{0}", NginxUtil.WebPort);

        /// <summary>
        /// 云服务地址
        /// </summary>
        public static string ApiUrl
        {
            get
            {
                // A blank cached value counts as not yet loaded; GetApiUrl never returns blank, so
                // the configuration lookup runs once and later calls return the cached string.
                if (string.IsNullOrWhiteSpace(apiUrl))
                {
                    apiUrl = GetApiUrl();
                }

                return apiUrl;
            }
        }

        /// <summary>
        /// 备课地址
        /// </summary>
        public static string LectureUrl
        {
            get
            {
                // Same lazy load as ApiUrl; GetLectureUrl also never returns blank, so it runs
                // once.
                if (string.IsNullOrWhiteSpace(lectureUrl))
                {
                    lectureUrl = GetLectureUrl();
                }

                return lectureUrl;
            }
        }

        /// <summary>
        /// 备课服务 Web 地址
        /// </summary>
        public static string LectureLocalWebUrl
        {
            // Not cached: every access calls GetLectureWebHost again.
            get { return GetLectureWebHost(); }
        }

        /// <summary>
        /// Web登录页面地址
        /// </summary>
        public static string WebLoginUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(webLoginUrl))
                {
                    string loginUrl = JalleRenConfiguration.JalleRenServer.GetStringValue("SSO");
                    if (string.IsNullOrWhiteSpace(loginUrl))
                    {
                        loginUrl = DefaultSsoUrl;
                    }

                    // The nesting order matters: the QR-code login page on the cloud host is
                    // encoded first and passed as the SSO service parameter, then the whole SSO
                    // address is encoded again as the logout url parameter, so the innermost
                    // address ends up encoded twice; a '/' in it becomes %2f and then %252f.
                    string ssoServerUrl = HttpUtility.UrlEncode(ApiUrl + "/login.html?type=qrcode&platformValidate=false");
                    string ssoLoginUrl = HttpUtility.UrlEncode(loginUrl + "/login?dialogTheme=true&loginStyle=3&service=" + ssoServerUrl);
                    // The result starts at the cloud logout endpoint, which receives the SSO login
                    // address in its url parameter.
                    webLoginUrl = ApiUrl + "/ibook/users/logout?url=" + ssoLoginUrl;
                }

                return webLoginUrl;
            }
        }

        /// <summary>
        /// 获取服务API地址
        /// </summary>
        /// <returns>服务API地址</returns>
        public static string GetApiUrl()
        {
            string url = JalleRenConfiguration.JalleRenServer.GetStringValue("MIVEVO_API");
            if (string.IsNullOrWhiteSpace(url))
            {
                url = DefaultApiUrl;
            }

            return url;
        }

        /// <summary>
        /// 获取本地页面访问地址
        /// </summary>
        /// <returns></returns>
        public static string GetClassWebHost()
        {
            // The key "WebHost" is read from the JalleRenServer section. GetLectureWebHost reads
            // the same key from AlneTro.
            string webHost = JalleRenConfiguration.JalleRenServer.GetStringValue("WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                webHost = LocalPageHost + ClassLocalPageRoute;
            }

            return webHost;
        }
        
        /// <summary>
        /// 获取备课服务地址
        /// </summary>
        /// <returns></returns>
        private static string GetLectureUrl()
        {
            string url = JalleRenConfiguration.AlneTro.GetStringValue("Lecture");
            if (string.IsNullOrWhiteSpace(url))
            {
                url = DefaultLectureUrl;
            }

            return url;
        }

        /// <summary>
        /// 获取本地备课 Web 访问地址
        /// </summary>
        /// <returns></returns>
        private static string GetLectureWebHost()
        {
            string webHost = JalleRenConfiguration.AlneTro.GetStringValue("WebHost");
            if (string.IsNullOrWhiteSpace(webHost))
            {
                // Same fallback as the class page, but under the lecture route /vue-easy-beike.
                webHost = LocalPageHost + LectureLocalPageRoute;
            }

            return webHost;
        }

        /// <summary>
        /// 拼接请求地址
        /// </summary>
        /// <param name="source">服务类型</param>
        /// <param name="relativeUrl">相对地址</param>
        /// <returns></returns>
        public static string BuildAbstractUrl(ClientSource source, string relativeUrl)
        {
            switch (source)
            {
                case ClientSource.JALLEREN:
                    return ApiUrl + relativeUrl;
                case ClientSource.LECTURE:
                    return LectureUrl + relativeUrl;
            }

            return "";
        }
        /// <summary>
        /// 获取当前Api域名对应的环境类型
        /// </summary>
        /// <returns>环境类型</returns>
        public static EnvironmentType GetEnvironmentType()
        {
            if (ApiUrl.ToLower().StartsWith("https://dev-cloud"))
            {
                return EnvironmentType.Dev;
            }
            else if (ApiUrl.ToLower().StartsWith(DefaultApiUrl))
            {
                return EnvironmentType.Pro;
            }
            else
            {
                return EnvironmentType.Pre;
            }
        }
    }
}
