/*
 * Sends user feedback to the feedback endpoint through a lazily created static instance.
 * PostFeedbackAsync maps its arguments to snake_case JSON fields, sending typeId as type and
 * feedback as content, and returns the server's reply.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Logger;
using System;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class FeedBackApi : ApiBase
    {
        private static FeedBackApi feedBackApi;

        /// <summary>
        /// The constructor is public, so instances can also be created directly. Such instances do
        /// not replace the cached one.
        /// </summary>
        public FeedBackApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 获取FeedBackApi实例
        /// </summary>
        /// <param name="restSharpUtil"></param>
        /// <returns></returns>
        public static FeedBackApi GetInstance(RestSharpUtil restSharpUtil)
        {
            // The first call fixes which RestSharpUtil is used, and later arguments are ignored.
            if (feedBackApi == null)
            {
                feedBackApi = new FeedBackApi(restSharpUtil);
            }

            return feedBackApi;
        }

        /// <summary>
        /// 反馈接口
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="sourceId"></param>
        /// <param name="typeId"></param>
        /// <param name="feedback"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public async Task<ResponseResult> PostFeedbackAsync(int userId, int sourceId, int typeId, string feedback, int role)
        {
            try
            {
                var entity = new
                {
                    user_id = userId,
                    source_id = sourceId,
                    type = typeId,
                    content = feedback,
                    role = role,
                };

                var url = $"/ibook/api/feedback";
                return await RestSharpUtil.PostAsJsonAsync<ResponseResult>(url, entity).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
                // An exception is logged and becomes null, and a null reply from PostAsJsonAsync
                // is passed through as null. Callers must therefore check the result for null.
                return null;
            }
        }
    }
}
