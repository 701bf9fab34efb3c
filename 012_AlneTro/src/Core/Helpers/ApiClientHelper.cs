using JalleRen.ApiHub;
using JalleRen.Core;
using JalleRen.Core.Constant;
using JalleRen.Core.Util;

namespace AlneTro.Core.Helpers
{
    /// <summary>
    /// The static constructor runs on first use, so App.IsLecture must already be set by then. Only
    /// one family of clients is created, and the other properties stay null.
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
                LectureRestSharpUtil = RestSharpUtilFactory.InitRestSharpUtil(JalleRenUrl.ApiBaseUrl);
                LectureApiClient = ApiClient.Init(LectureRestSharpUtil);
            }
            else
            {
                DefaultRestSharpUtil = RestSharpUtilFactory.InitRestSharpUtil(JalleRenUrl.ApiGatewayUrl);
                Default = ApiClient.Init(DefaultRestSharpUtil);
                DefaultRestSharpUtilWithoutToken =
                    RestSharpUtilFactory.InitRestSharpUtil(JalleRenUrl.ApiGatewayUrl, addToken: false);
            }
        }

        public static RestSharpUtil DefaultRestSharpUtil { get; private set; } = null;
        public static RestSharpUtil DefaultRestSharpUtilWithoutToken { get; private set; } = null;

        public static RestSharpUtil LectureRestSharpUtil { get; private set; } = null;

        internal static ApiClient Default { get; private set; } = null;

        internal static ApiClient LectureApiClient { get; private set; } = null;
    }
}
