/*
 * Reports classroom behavior to the server: the start of a trial curriculum, and how a class
 * activity was used. Both calls go through the shared RestSharpUtil. The activity record turns a
 * null reply into an error result, so its callers always get a ResponseResult back.
 */
using JalleRen.ApiHub.Model.ClassActivity;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class BehaviorApi : ApiBase
    {
        public BehaviorApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 记录上课
        /// </summary>
        /// <returns></returns>
        public async Task StartCurriculumAsync(int courseId)
        {
            var url = $"/ibook/api/classroom/behavior/trial/curriculum?courseId={courseId}";
            // The reply is awaited but discarded. Only exceptions raised by GetAsync reach the
            // caller.
            await RestSharpUtil.GetAsync<ResponseResult>(url).ConfigureAwait(false);
        }

        /// <summary>
        /// 记录课堂活动使用情况
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseResult> RecordClassActivityUseInfoAsync(ClassActivityUseInfo classActivityUseInfo)
        {
            // The curriculum and classroom ids go in the query string, and timing and answer data
            // go in the JSON body. The activity type is sent as its enum name through ToString().
            var url = $"ibook/api/classroom/behavior/class-activity?curriculumId={classActivityUseInfo.CurriculumId}&classroomId={classActivityUseInfo.ClassroomId}";
            var entity = new
            {
                begin_timestamp = classActivityUseInfo.BeginTimestamp,
                end_timestamp = classActivityUseInfo.EndTimestamp,
                check_answer_count = classActivityUseInfo.CheckAnswerCount,
                type = classActivityUseInfo.ClassActivityType.ToString()
            };

            var responseResult = await RestSharpUtil.PostAsJsonAsync<ResponseResult>(url, entity).ConfigureAwait(false);
            if (responseResult == null)
            {
                return ResponseResult.CreateErrorResponseResult("记录课堂活动使用情况失败");
            }

            return responseResult;
        }
    }
}
