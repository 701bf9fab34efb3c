/*
 * Fetches paged training items, either live by sending a TrainingCondition to the /gw/training
 * endpoint through RestSharpUtil.GetAsync, or from the api_training mock file via Mock.
 */
using JalleRen.ApiHub.Model.Result;
using JalleRen.ApiHub.Model.Training;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class TrainingApi : ApiBase
    {
        public TrainingApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 获取同步训练
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseResult<PageResult<Training>>> GetTrainingsAsync(TrainingCondition condition)
        {
            string url = "/gw/training/api/training";
            var resResult = await RestSharpUtil.GetAsync<ResponseResult<PageResult<Training>>>(url, condition).ConfigureAwait(false);
            // A null response is replaced by an error result with a failure message; exceptions
            // propagate to the caller.
            if (resResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Training>>("获取同步训练失败");
            }

            return resResult;
        }

        public async Task<ResponseResult<PageResult<Training>>> GetMockTrainingsAsync()
        {
            // The mock file must hold the full ResponseResult wrapper, because it is deserialized
            // straight into the same type the live call returns.
            return await Mock.GetAsync<ResponseResult<PageResult<Training>>>("api_training").ConfigureAwait(false);
        }
    }
}
