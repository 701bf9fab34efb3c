/*
 * Requests one page of homework that matches a condition object, and turns a missing reply into an
 * error result so callers receive a ResponseResult instead of null.
 */
using System.Threading.Tasks;
using Teaching.ApiHub.Model.Homework;
using Teaching.ApiHub.Model.Result;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    /// <summary>
    ///     作业相关API
    /// </summary>
    public class HomeworkApi : ApiBase
    {
        /// <inheritdoc />
        public HomeworkApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public async Task<ResponseResult<PageResult<Homework>>> GetHomeworksAsync(HomeworkCondition condition)
        {
            var path = "/ibook/api/classroom/homework";
            var response = await RestSharpUtil
                .GetAsync<ResponseResult<PageResult<Homework>>>(path, condition).ConfigureAwait(false);
            // A null reply becomes an error result with a failure message, while any non-null
            // reply, successful or not, is passed through unchanged.
            if (response == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Homework>>("获取备课资源失败");
            }

            return response;
        }
    }
}
