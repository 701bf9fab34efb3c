/*
 * Asks the server whether user guides should be shown for a given guide id.
 * QueryShowAndFinishedUserGuideAsync passes only_query false, QueryShowUserGuideAsync passes true,
 * and neither sets an expiry. All requests go through QueryUserGuideAsync, which turns a null
 * reply into an error result.
 */
using JalleRen.ApiHub.Model.Guide;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class GuideApi : ApiBase
    {
        public GuideApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 查询引导（必须有引导时间，会显示该guideId下的所有引导，包括已经完成的）
        /// </summary>
        /// <param name="guideId"></param>
        /// <returns></returns>
        public async Task<ResponseResult<GuideShowModel>> QueryShowAndFinishedUserGuideAsync(string guideId)
        {
           return await QueryUserGuideAsync(guideId, false).ConfigureAwait(false);
        }

        /// <summary>
        /// 查询引导（必须有引导时间，只显示对应guideId下未完成的）
        /// </summary>
        /// <param name="guideId"></param>
        /// <returns></returns>
        public async Task<ResponseResult<GuideShowModel>> QueryShowUserGuideAsync(string guideId)
        {
            return await QueryUserGuideAsync(guideId, true).ConfigureAwait(false);
        }

        /// <summary>
        /// 查询用户引导
        /// </summary>
        /// <param name="guideId"></param>
        /// <param name="onlyQuery"></param>
        /// <returns></returns>
        public async Task<ResponseResult<GuideShowModel>> QueryUserGuideAsync(string guideId, bool onlyQuery, long? expiredDate = null)
        {
            var url = "/ibook/api/guide/show";
            object param = null;
            // expired_date is sent only when a value is given. Using two anonymous types keeps the
            // parameter out of the query entirely when it is null.
            if (expiredDate != null)
            {
                param = new
                {
                    guide_id = guideId,
                    only_query = onlyQuery,
                    expired_date = expiredDate

                };
            }
            else
            {
                param = new
                {
                    guide_id = guideId,
                    only_query = onlyQuery
                };
            }

            // guide_id and only_query are sent as query parameters on a GET request.
            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<GuideShowModel>>(url, param).ConfigureAwait(false);
            if (responseResult == null)
            {
                // A null reply becomes an error result, so callers always receive a
                // ResponseResult.
                return ResponseResult.CreateErrorResponseResult<GuideShowModel>("查询是否显示引导失败");
            }

            return responseResult;
        }
    }
}
