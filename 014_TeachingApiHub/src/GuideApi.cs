/*
 * Asks the server whether a user guide should be shown. Two wrappers fix the onlyQuery flag, and a
 * general method builds the request.
 */
using System.Threading.Tasks;
using Teaching.ApiHub.Model.Guide;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    public class GuideApi : ApiBase
    {
        public GuideApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// This differs from QueryShowUserGuideAsync only in sending onlyQuery as false instead of
        /// true.
        /// </summary>
        public async Task<ResponseResult<GuideShowModel>> QueryShowAndFinishedUserGuideAsync(string guideId)
        {
            return await QueryUserGuideAsync(guideId, false).ConfigureAwait(false);
        }

        public async Task<ResponseResult<GuideShowModel>>QueryShowUserGuideAsync(string guideId)
        {
            return await QueryUserGuideAsync(guideId, true).ConfigureAwait(false);
        }

        public async Task<ResponseResult<GuideShowModel>> QueryUserGuideAsync(string guideId, bool onlyQuery,long?expiredDate=null)
        {
            var uri = "/ibook/api/guide/show";
            object param = null;
            // expiredDate is included only when it has a value. Otherwise only guideId and
            // onlyQuery are sent.
            if (expiredDate!=null)
            {
                 param = new
                {
                    guideId,
                    onlyQuery,
                     expiredDate
                };
            }
            else
            {
                 param= new
                 {
                     guideId,
                     onlyQuery
                 };
            }
            var retResult = await RestSharpUtil.GetAsync<ResponseResult<GuideShowModel>>(uri, param)
                                               .ConfigureAwait(false);
            // A null response becomes an error result, so callers never receive null.
            if (retResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<GuideShowModel>("查询是否显示引导失败");
            }
            return retResult;
        }
    }
}
