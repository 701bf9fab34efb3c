/*
 * Builds one RestSharpUtil per client type, setting a base URL, an API type and a client-type
 * header, and wraps it in an ApiClient exposed as Default. Beike and Launcher share LectureUrl
 * with ApiType.REST and differ only in the header; JalleRen uses TeachingApiUrl with
 * ApiType.TEACHING.
 */
using Lecture.ApiHub;
using Lecture.Core;
using JalleRen.Core.Util;

namespace Lecture.ApiHub.Helper {
    public class ApiClientHelper {
        /// <summary>
        /// 默认网页客户端
        /// </summary>
        public ApiClient Default;
        /// <summary>
        /// The same object is handed to Default, so the helper and its ApiClient share one
        /// configuration.
        /// </summary>
        public RestSharpUtil RestSharpUtil;
    }
    /// <summary>
    /// 贝壳客户端
    /// </summary>
    class BeikeApiClientHelper : ApiClientHelper {

        internal BeikeApiClientHelper() {

            RestSharpUtil = new RestSharpUtil(JalleRenUrl.LectureUrl, true, ApiType.REST);
            // The header is added before the ApiClient is built, so every request Default makes
            // carries it.
            RestSharpUtil.AddHeader(JalleRen.Core.Util.ClientType.Beike);
            Default = new ApiClient(RestSharpUtil);
        }
    }
    /// <summary>
    /// 启动器客户端
    /// </summary>
    class LauncherApiClientHelper : ApiClientHelper {
        internal LauncherApiClientHelper() {
            RestSharpUtil = new RestSharpUtil(JalleRenUrl.LectureUrl, true, ApiType.REST);
            RestSharpUtil.AddHeader(JalleRen.Core.Util.ClientType.Launcher);
            Default = new ApiClient(RestSharpUtil);
        }
    }

    class JalleRenApiClientHelper : ApiClientHelper {
        internal JalleRenApiClientHelper() {
            RestSharpUtil = new RestSharpUtil(JalleRenUrl.TeachingApiUrl, true, ApiType.TEACHING);
            RestSharpUtil.AddHeader(JalleRen.Core.Util.ClientType.Jalleren);
            Default = new ApiClient(RestSharpUtil);
        }
    }
}
