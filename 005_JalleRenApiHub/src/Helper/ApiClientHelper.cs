/*
 * Builds preset API clients. Each subclass makes a RestSharpUtil for a base URL and adds the
 * header for its client type. It then wraps that same RestSharpUtil in an ApiClient, so Default
 * and RestSharpUtil share one configured instance.
 */
using JalleRen.Core;
using JalleRen.Core.Util;

namespace JalleRen.ApiHub.Helper
{
    public class ApiClientHelper
    {
        public ApiClient Default;
        public RestSharpUtil RestSharpUtil;
    }

    class BeikeApiClientHelper : ApiClientHelper
    {
        internal BeikeApiClientHelper()
        {
            RestSharpUtil = new RestSharpUtil(JalleRenUrl.LectureUrl, true);
            RestSharpUtil.AddHeader(ClientType.Beike);
            Default = new ApiClient(RestSharpUtil);
        }
    }

    class LauncherApiClientHelper : ApiClientHelper
    {
        internal LauncherApiClientHelper()
        {
            RestSharpUtil = new RestSharpUtil(JalleRenUrl.LectureUrl, true);
            RestSharpUtil.AddHeader(ClientType.Launcher);
            Default = new ApiClient(RestSharpUtil);
        }
    }

    class JalleRenApiClientHelper : ApiClientHelper
    {
        internal JalleRenApiClientHelper()
        {
            // Unlike the Beike and Launcher helpers, which both use LectureUrl, this one targets
            // ApiUrl with the Jalleren client type.
            RestSharpUtil = new RestSharpUtil(JalleRenUrl.ApiUrl, true);
            RestSharpUtil.AddHeader(ClientType.Jalleren);
            Default = new ApiClient(RestSharpUtil);
        }
    }
}
