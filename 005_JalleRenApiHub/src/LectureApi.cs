/*
 * Fetches a page of Lecture resources by posting a LectureCondition as JSON through RestSharpUtil.
 * The condition carries paging fields from Pagination plus course, textbook and catalog filters.
 */
using JalleRen.ApiHub.Model.Lecture;
using JalleRen.ApiHub.Model.Result;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class LectureApi : ApiBase
    {
        public LectureApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }


        /// <summary>
        /// 获取备课资源
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public async Task<ResponseResult<PageResult<Lecture>>> GetLecturesAsync(LectureCondition condition)
        {
            const string url = "/ibook/api/lecture/lecture-list";
            var resResult = await RestSharpUtil.PostAsJsonAsync<ResponseResult<PageResult<Lecture>>>(url, condition).ConfigureAwait(false);
            // A null response becomes an error ResponseResult, so callers can test for success
            // instead of null; request exceptions propagate.
            if (resResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Lecture>>("获取备课资源失败");
            }

            return resResult;
        }
    }
}
