/*
 * Posts a tutorial query condition as a JSON body and returns one page of teacher tutorials. A
 * null reply becomes an error result, so callers get a ResponseResult instead of null.
 */
using System.Threading.Tasks;
using Teaching.ApiHub.Model.Result;
using Teaching.ApiHub.Model.Tutorial;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    /// <summary>
    ///     预习练习API
    /// </summary>
    public class TutorialApi : ApiBase
    {
        /// <inheritdoc />
        public TutorialApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        ///     获取预习资料
        /// </summary>
        /// <param name="condition">预习资料查询条件</param>
        /// <returns>预习资料</returns>
        public async Task<ResponseResult<PageResult<Tutorial>>> GetTutorialsAsync(TutorialCondition condition)
        {
            var path = "/ibook/api/tutorial-new/teacher/home-list";

            var response = await RestSharpUtil
                .PostAsJsonAsync<ResponseResult<PageResult<Tutorial>>>(path, condition)
                .ConfigureAwait(false);
            // Only the absence of a reply is handled here, and business failures pass through in
            // the returned result for the caller to check.
            if (response == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Tutorial>>("获取预习资料失败");
            }

            return response;
        }
    }
}
