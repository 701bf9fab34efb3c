using JalleRen.ApiHub;
using JalleRen.Core;
using JalleRen.Core.Util;

namespace AlneTro.Core.Helpers
{
    /// <summary>
    /// The static constructor runs on first use, so App.IsLecture must already be set by then.
    /// </summary>
    internal class ApiClientHelper
    {
        private static readonly string DefaultBaseUrl;
        private static readonly string LectureBaseUrl;

        static ApiClientHelper()
        {
            // Sets the URLs before any client is built from them.
            JalleRenUrl.ChangeUrl(JalleRenUrl.ServiceApiBaseUrl, apiUrl: JalleRenUrl.ApiUrl);
            if (App.IsLecture)
            {
                JalleRenUrl.ChangeUrl(JalleRenUrl.ApiGatewayUrl);
            }
            // Both modes sign in, log out and refresh through the default clients, and both read
            // the lecture endpoints (assets in lecture mode, local archives in teacher mode).
            LectureRestSharpUtil = new RestSharpUtil(JalleRenUrl.ApiBaseUrl);
            LectureApiClient = new ApiClient(LectureRestSharpUtil);
            DefaultRestSharpUtil = new RestSharpUtil(JalleRenUrl.ApiGatewayUrl);
            Default = new ApiClient(DefaultRestSharpUtil);
            DefaultRestSharpUtilWithoutToken =
                new RestSharpUtil(JalleRenUrl.ApiGatewayUrl, withToken: false);
        }

        public static RestSharpUtil DefaultRestSharpUtil { get; private set; } = null;
        public static RestSharpUtil DefaultRestSharpUtilWithoutToken { get; private set; } = null;

        public static RestSharpUtil LectureRestSharpUtil { get; private set; } = null;

        internal static ApiClient Default { get; private set; } = null;

        internal static ApiClient LectureApiClient { get; private set; } = null;
    }
}
