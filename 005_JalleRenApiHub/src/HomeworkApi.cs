/*
 * Fetches a page of Homework records by passing a HomeworkCondition to RestSharpUtil.GetAsync and
 * returning the server's paged ResponseResult.
 */
using JalleRen.ApiHub.Model.Homework;
using JalleRen.ApiHub.Model.Result;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class HomeworkApi : ApiBase
    {
        public HomeworkApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 获取备课中心习题
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public async Task<ResponseResult<PageResult<Homework>>> GetHomeworksAsync(HomeworkCondition condition)
        {  
            const string url = "/ibook/api/classroom/homework";
            var resResult = await RestSharpUtil.GetAsync<ResponseResult<PageResult<Homework>>>(url, condition).ConfigureAwait(false);
            // A null response is turned into an error result with a failure message, so callers
            // check the ResponseResult instead of testing for null; request exceptions are not
            // caught here.
            if (resResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Homework>>("获取备课资源失败");
            }

            return resResult;
        }
    }
}
