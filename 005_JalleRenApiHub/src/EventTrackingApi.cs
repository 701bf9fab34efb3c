/*
 * Posts one tracking event as JSON and repeats its type in the query string as behaviorType. The
 * reply is awaited but not inspected, so only exceptions from the request reach the caller.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Model.EventTracking;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class EventTrackingApi : ApiBase
    {
        public EventTrackingApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 保存事件追踪的数据
        /// </summary>
        /// <returns></returns>
        public async Task SaveEventTrackingAsync(EventTrackingDto dto)
        {
            var url = $"/ibook/api/classroom/behavior/user-action/v2?behaviorType={dto.EventTrackingType}";
            await RestSharpUtil.PostAsJsonAsync<ResponseResult>(url, dto).ConfigureAwait(false);
        }
    }
}
