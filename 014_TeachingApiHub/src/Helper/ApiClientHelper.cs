/*
 * Pairs a RestSharp-based utility with an ApiClient that wraps it; the internal subclass points
 * both at JalleRenUrl.ApiUrl.
 */
using RestSharp;
using Teaching.ApiHub.Model.Tutorial;
using Teaching.Core.Util;
using Teaching.Core;

namespace Teaching.ApiHub.Helper
{
    public class ApiClientHelper
    {
        public ApiClient Default;
        public RestSharpUtil RestSharpUtil;
    }

    class JalleRenApiClientHelper : ApiClientHelper
    {
        internal JalleRenApiClientHelper()
        {
            RestSharpUtil = new RestSharpUtil(JalleRenUrl.ApiUrl, true);
            RestSharpUtil.AddHeader(ClientType.Web);
            // The client gets the same utility instance, so it shares the header set above.
            Default = new ApiClient(RestSharpUtil);
        }
    }
}
