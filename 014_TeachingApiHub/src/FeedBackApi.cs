/*
 * Posts user feedback to the server through one shared instance handed out by GetInstance.
 */
using System;
using System.Threading.Tasks;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Logger;

namespace Teaching.ApiHub
{
    public class FeedBackApi : ApiBase
    {
        private static FeedBackApi feedBackApi;

        public FeedBackApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// Creates the instance on the first call only. Later calls return that instance and ignore
        /// their RestSharpUtil. The constructor is public, so separate instances can still be
        /// created directly.
        /// </summary>
        public static FeedBackApi GetInstance(RestSharpUtil restSharpUtil)
        {
            if (feedBackApi == null)
            {
                feedBackApi = new FeedBackApi(restSharpUtil);
            }
            return feedBackApi;
        }

        public async Task<ResponseResult> PostFeedbackAsync(int userId, int sourceId, int typeId, string feedback, int role)
        {
            // Returns the server response as it comes, which may be null. A thrown exception is
            // logged and also yields null.
            try
            {
                var requestBody = new
                {
                    userId,
                    sourceId,
                    typeId,
                    feedback,
                    role
                };
                var url = "/ibook/api/feedback";
                var responseResult =
                    await RestSharpUtil.PostAsJsonAsync<ResponseResult>(url, requestBody).ConfigureAwait(false);
                return responseResult;
            }
            catch (Exception e)
            {
                JalleRenLogManager.DefaultLogger.Error(e.Message,e);
            }
            return null;
        }

     

     
    }
}
