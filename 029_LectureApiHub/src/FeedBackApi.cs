/*
 * Submits user feedback as a JSON POST and returns the server's ResponseResult, or null after
 * logging any exception. GetInstance hands out one instance that is cached in a static field.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Logger;
using System;
using System.Threading.Tasks;

namespace Lecture.ApiHub {
    /// <summary>
    /// FeedBack API
    /// </summary>
    public class FeedBackApi : ApiBase {
        /// <summary>
        /// Shared by every ApiClient in the process; it is assigned once and never reset.
        /// </summary>
        private static FeedBackApi feedBackApi;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="restSharpUtil"></param>
        public FeedBackApi(JalleRen.Core.Util.RestSharpUtil restSharpUtil) : base(restSharpUtil) {

        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="restSharpUtil"></param>
        /// <returns></returns>
        public static FeedBackApi GetInstance(JalleRen.Core.Util.RestSharpUtil restSharpUtil) {
            // Only the first call's RestSharpUtil is used and later arguments are ignored, so all
            // feedback goes out with the first client's base URL and header.
            if (feedBackApi == null) {
                feedBackApi = new FeedBackApi(restSharpUtil);
            }
            return feedBackApi;
        }

        /// <summary>
        /// 提交反馈信息
        /// </summary>
        /// <param name="userId">已登录的用户id</param>
        /// <param name="sourceId">用户自定义传入系统的相关id(5位)</param>
        /// <param name="typeId">反馈类型id</param>
        /// <param name="feedback">反馈内容</param>
        /// <param name="role">用户角色</param>
        /// <returns></returns>
        public async Task<ResponseResult> PostFeedbackAsync(int userId, int sourceId, int typeId, string feedback, int role) {
            try {
                // The members of the anonymous object take the parameter names, and the JSON post
                // serializes them as its fields.
                var body = new {
                    userId,
                    sourceId,
                    typeId,
                    feedback,
                    role
                };
                var url = "/ibook/api/feedback";
                return await RestSharpUtil.PostAsJsonAsync<ResponseResult>(url, body).ConfigureAwait(false);
            } catch (Exception e) {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
                return null;
            }
        }
    }
}
