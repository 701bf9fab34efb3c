/*
 * Reports classroom behaviour to the server: the start of a trial curriculum, and how a class
 * activity was used.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Teaching.ApiHub.Model.ClassActivity;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    public class BehaviorApi : ApiBase
    {
        public BehaviorApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public async Task StartCurriculumAsync(int courseId)
        {
            var uri = $"/ibook/api/classroom/behavior/trial/curriculum?courseId={courseId}";
            // The response is discarded, so the caller learns nothing back beyond an exception
            // thrown by the GET.
            await RestSharpUtil.GetAsync(uri).ConfigureAwait(false);
        }

        /**
        * 记录课堂活动的使用情况
        *  "beginTimestamp": Long，
        *   "endTimestamp": Long
        *   checkAnswerCount*：int.查看答案的次数
        *
         */



        public async Task<ResponseResult> RecordClassActivityUseInfoAsync(ClassActivityUseInfo classActivityUseInfo)
        {
            // The curriculum and classroom IDs go in the query string, while the timestamps,
            // answer-check count and activity type go in the JSON body. The activity type is sent
            // as its enum name via ToString.
            var uri = $"ibook/api/classroom/behavior/class-activity?curriculumId={classActivityUseInfo.CurriculumId}&classroomId={classActivityUseInfo.ClassroomId}";
            var body = new
            {
                beginTimestamp = classActivityUseInfo.BeginTimestamp,
                endTimestamp = classActivityUseInfo.EndTimestamp,
                checkAnswerCount = classActivityUseInfo.CheckAnswerCount,
                classActivityType = classActivityUseInfo.ClassActivityType.ToString()
            };
            var responseResult = await RestSharpUtil.PostAsJsonAsync<ResponseResult>(uri, body).ConfigureAwait(false);
            // A null response becomes an error ResponseResult, so callers always get a non-null
            // result.
            if (responseResult == null)
            {
                return ResponseResult.CreateErrorResponseResult("记录课堂活动使用情况失败");
            }
            return responseResult;
        }
    }
}
