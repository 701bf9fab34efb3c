/*
 * Wraps the classroom testing endpoints: publishing a paper, machine-checking an answer, fetching
 * the latest testings and reports, pushing results and student answers, and recording votes.
 * Saving a report takes two calls: a POST stores it and returns a storage id, then a PUT binds
 * that id to the homework. On failure the report can be written as JSON under its paper id, where
 * GetLocalLatestReportAsync reads it back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Teaching.ApiHub.Model.Result;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Logger;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Model.Testing.Report;
using Teaching.Repository.File;

namespace Teaching.ApiHub
{
    /// <summary>
    ///     课堂测验相关API
    /// </summary>
    public class TestingApi : ApiBase
    {
        /// <inheritdoc />
        public TestingApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public async Task<ResponseResult<JObject>> PublishTestingAsync(string paperId, TestingMode mode)
        {
            // The mode enum goes into the query by its name through interpolation, and no body is
            // sent. A null reply becomes an error result.
            var path = $"/ibook/api/classroom/testing/publish/test/{paperId}?model={mode}";
            var response = await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(path).ConfigureAwait(false);
            if (response == null)
            {
                return ResponseResult.CreateErrorResponseResult<JObject>("发布测验失败");
            }

            return response;
        }

        public async Task<ResponseResult<MachineCheckResult>> MachineCheckAnswer(CheckAnswerDto dto)
        {
            var path = "/ibook/question-review-api/single";
            var response = await RestSharpUtil
                .PostAsJsonAsync<ResponseResult<MachineCheckResult>>(path, dto).ConfigureAwait(false);
            // Only a null reply is turned into an error, and server-side failures come back inside
            // the returned result.
            if (response == null)
            {
                return ResponseResult.CreateErrorResponseResult<MachineCheckResult>("机阅接口调用失败");
            }

            return response;
        }

        public async Task<List<RemoteTesting>> GetLatestTestingAsync(int classId, List<string> paperIds)
        {
            var path = "/ibook/api/classroom/testing/latest";
            // The anonymous object is sent as the JSON body carrying classId and paperIds.
            var data = new { classId, paperIds };

            var response = await RestSharpUtil
                .PostAsJsonAsync<ResponseResult<List<RemoteTesting>>>(path, data).ConfigureAwait(false);
            // A null reply yields an empty list, but a reply whose Body is null is returned as
            // null.
            if (response == null)
            {
                return new List<RemoteTesting>();
            }

            return response.Body;
        }

        public async Task<LatestTestingReport> GetLatestTestingReportAsync(string storageId)
        {
            var path = "/ibook/api/classroom/testing/report/" + storageId;
            var response = await RestSharpUtil
                .GetAsync<ResponseResult<LatestTestingReport>>(path).ConfigureAwait(false);
            // The result is null when the call yields nothing or the reply has no body.
            return response?.Body;
        }

        /// <summary>
        /// 保存最新课堂测验报告
        /// </summary>
        /// <param name="paperId">试卷ID</param>
        /// <param name="report">课堂测验报告</param>
        /// <returns></returns>
        public async Task<bool> SaveLatestReportAsync(int paperId, LatestTestingReport report, bool saveFailedReport = true)
        {
            // success stays false unless every step passes: a reply, business success, a non-blank
            // id in the body, and a successful bind PUT. Example: BizSuccess with body {"id": ""}
            // skips the bind and returns false.
            bool success = false;
            var path = $"/ibook/api/classroom/testing/report/{report.TestingReport.homeworkId}";
            var response = await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(path, report).ConfigureAwait(false);
            if (response != null)
            {
                if (response.BizSuccess)
                {
                    JObject body = response.Body;
                    if (body != null)
                    {
                        if (!string.IsNullOrWhiteSpace(body["id"]?.ToString()))
                        {
                            string storageId = body["id"].ToString();
                            var bindPath = $"/ibook/api/classroom/testing/bind/{report.TestingReport.homeworkId}/storage/{storageId}";
                            var bindResponse = await RestSharpUtil.PutAsync(bindPath).ConfigureAwait(false);
                            // Only the transport-level success of the bind call decides the
                            // result.
                            success = bindResponse.IsSuccessful;
                        }
                    }
                }
            }

            // Writes the report under its paper id, replacing any earlier file for that paper,
            // unless the caller passes false to turn saving off.
            if ((!success) && saveFailedReport)
            {
                File.WriteAllText(
                    $"{JalleRenPath.FailedUploadReportFolder}/{paperId}.json",
                    JsonConvert.SerializeObject(report));
            }

            return success;
        }

        /// <summary>
        /// 将投票结果保存到课堂活动
        /// </summary>
        /// <param name="curriculumId">课程Id</param>
        /// <param name="classroomId">教室Id</param>
        /// <param name="studentIds">学生Id</param>
        /// <returns>Task</returns>
        public async Task SaveVoteResultAsync(string curriculumId, string classroomId, List<string> studentIds)
        {
            // The behaviour is sent as the enum member's name, together with the student ids, and
            // the reply is ignored.
            var reportData = new { behavior = VoteBehaviorType.课堂投票.ToString(), studentIds };
            var path = "/ibook/api/classroom/behavior/class-activity?curriculumId=" + curriculumId +
                       "&classroomId=" + classroomId;

            await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(path, reportData).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the file that SaveLatestReportAsync writes, so this string paperId must equal the
        /// int's text form used there. Returns null when no file exists.
        /// </summary>
        public async Task<LatestTestingReport> GetLocalLatestReportAsync(string paperId)
        {
            var path = $"{JalleRenPath.FailedUploadReportFolder}/{paperId}.json";
            if (File.Exists(path))
            {
                return await Task
                    .Run(() => JsonConvert.DeserializeObject<LatestTestingReport>(File.ReadAllText(path))).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// 推送课堂测验报告
        /// </summary>
        /// <param name="testingResult">课堂测验报告</param>
        /// <returns>Task</returns>
        public async Task PushTestingReportAsync(TestingReport4Remote testingResult)
        {
            var path = "/ibook/api/classroom/testing/push/result";
            // The reply is awaited but not inspected, so failures stay invisible to the caller.
            await RestSharpUtil
                .PostAsJsonAsync<ResponseResult>(path, testingResult).ConfigureAwait(false);
        }

        /// <summary>
        /// 提交学生答案
        /// </summary>
        /// <param name="testingId">学生答题Id</param>
        /// <param name="studentId">学生Id</param>
        /// <param name="studentAnswer">学生答案</param>
        /// <returns>Task</returns>
        public async Task SubmitTestingStudentAnswerAsync(string testingId, string studentId, SmartAnswer studentAnswer)
        {
            // Path segments are joined as given, and as above the reply is discarded.
            var path = "/ibook/api/classroom/testing/submit/question/" + testingId + "/" + studentId;
            await RestSharpUtil
                .PostAsJsonAsync<ResponseResult>(path, studentAnswer).ConfigureAwait(false);
        }
    }
}
