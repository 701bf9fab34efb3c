/*
 * Fetches one page of trainings from the training gateway path with a GET that carries the
 * condition object. A mock method loads the same result shape from the api_training JSON file.
 */
using System.Threading.Tasks;
using Teaching.ApiHub.Model.Result;
using Teaching.ApiHub.Model.Training;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    /// <summary>
    ///     训练相关API
    /// </summary>
    public class TrainingApi : ApiBase
    {
        /// <inheritdoc />
        public TrainingApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        ///     获取训练列表
        /// </summary>
        /// <param name="condition">训练列表查询条件</param>
        /// <returns>训练列表</returns>
        public async Task<ResponseResult<PageResult<Training>>> GetTrainingsAsync(TrainingCondition condition)
        {
            var path = "/gw/training/api/training";

            var response = await RestSharpUtil
                .GetAsync<ResponseResult<PageResult<Training>>>(path, condition)
                .ConfigureAwait(false);
            // A null reply becomes an error result, and any other reply is returned untouched.
            if (response == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Training>>("获取同步训练失败");
            }

            return response;
        }

        public async Task<ResponseResult<PageResult<Training>>> GetMockTrainingsAsync()
        {
            // Bypasses the network entirely, so no condition filtering applies and the file's
            // content is returned as stored.
            return await Mock.GetAsync<ResponseResult<PageResult<Training>>>("api_training").ConfigureAwait(false);
        }
    }
}
