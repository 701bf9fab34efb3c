/*
 * Fetches a page of tutorials by posting a TutorialCondition as JSON through RestSharpUtil. The
 * condition carries the Pagination fields plus course, class, state and time filters.
 */
using JalleRen.ApiHub.Model.Result;
using JalleRen.ApiHub.Model.Tutorial;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class TutorialApi : ApiBase
    {
        public TutorialApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 获取预习资料
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public async Task<ResponseResult<PageResult<Tutorial>>> GetTutorialsAsync(TutorialCondition condition)
        {
            const string url = "/ibook/api/tutorial-new/teacher/home-list";
            var resResult = await RestSharpUtil.PostAsJsonAsync<ResponseResult<PageResult<Tutorial>>>(url, condition).ConfigureAwait(false);
            // A null response becomes an error result, so callers check the ResponseResult rather
            // than null; request exceptions are not caught.
            if (resResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Tutorial>>("获取预习资料失败");
            }

            return resResult;
        }
    }
}
