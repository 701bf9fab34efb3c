/*
 * Sends one tracked user event. The event type goes in the query string as behaviorType, and the
 * whole DTO goes in the JSON body.
 */
using Teaching.Core.Model.Behavior;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Model.EventTracking;
using System;
using System.Threading.Tasks;

namespace Teaching.ApiHub
{
    public class EventTrackingApi : ApiBase
    {
        public EventTrackingApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }
        

        public async Task SaveEventTrackingAsync(EventTrackingDto dto)
        {
            var uri = $"/ibook/api/classroom/behavior/user-action/v2?behaviorType={dto.EventTrackingType}";
            // The response is discarded.
            await RestSharpUtil.PostAsJsonAsync<ResponseResult>(uri, dto).ConfigureAwait(false);
        }
    }
}
