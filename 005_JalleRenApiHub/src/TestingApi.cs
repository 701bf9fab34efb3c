/*
 * Wraps the classroom testing endpoints on RestSharpUtil: publishing a test, machine-checking one
 * answer, reading recent tests, saving and reading test reports, recording vote results, and
 * pushing results and per-student answers. Methods returning ResponseResult turn a null response
 * into an error result, and the list method turns it into an empty list. SaveLatestReportAsync
 * keeps a local JSON copy of any report it fails to upload, and GetLocalLatestReport reads that
 * copy back by paper id.
 */
using JalleRen.ApiHub.Model;
using JalleRen.ApiHub.Model.Result;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Logger;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository.File;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    /// <summary>
    /// 测验Api
    /// </summary>
    public class TestingApi : ApiBase
    {
        public TestingApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {

        }

        /// <summary>
        /// 发布测验API
        /// </summary>
        /// <param name="paperId"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public async Task<ResponseResult<JObject>> PublishTestingAsync(string paperId, TestingMode mode)
        {
            // mode.ToString() sends the enum member's name as the model query value; the request
            // carries no body.
            string url = $"/ibook/api/classroom/testing/publish/test/{paperId}?model={mode.ToString()}";
            var resResult = await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(url, null).ConfigureAwait(false);
            if (resResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<JObject>("发布测验失败");
            }

            return resResult;
        }

        /// <summary>
        /// 机阅接口（答案结果的验证）
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public async Task<ResponseResult<MachineCheckResult>> MachineCheckAnswer(CheckAnswerDto dto)
        {
            const string url = "/ibook/question-review-api/single";
            // A null response becomes an error result, so callers read the outcome from the
            // ResponseResult rather than testing for null.
            var resResult = await RestSharpUtil.PostAsJsonAsync<ResponseResult<MachineCheckResult>>(url, dto).ConfigureAwait(false);
            if (resResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<MachineCheckResult>("机阅接口调用失败");
            }

            return resResult;
        }

        /// <summary>
        /// 获取最近测验试卷
        /// </summary>
        /// <param name="classId"></param>
        /// <param name="paperIds"></param>
        /// <returns></returns>
        public async Task<List<RemoteTesting>> GetLatestTestingAsync(int classId, List<string> paperIds)
        {
            const string url = "/ibook/api/classroom/testing/latest";
            var data = new
            {
                classId = classId,
                paperIds = paperIds
            };

            // classId and paperIds are posted as one JSON object; a null response gives an empty
            // list, but a response with a null Body returns null.
            var result = await RestSharpUtil.PostAsJsonAsync<ResponseResult<List<RemoteTesting>>>(url, data).ConfigureAwait(false);
            if (result == null)
            {
                return new List<RemoteTesting>();
            }

            return result.Body;
        }

        /// <summary>
        /// 获取课堂最近一次测验统计
        /// </summary>
        /// <param name="storageId">异常情况LAST_TEST_SUMMARY</param>
        /// <returns></returns>
        public async Task<LatestTestingReport> GetLatestTestingReportAsync(string storageId)
        {
            string url = "/ibook/api/classroom/testing/report/" + storageId;
            var resResult = await RestSharpUtil.GetAsync<ResponseResult<LatestTestingReport>>(url).ConfigureAwait(false);
            // Returns null both when the request yields nothing and when the body is null.
            return resResult?.Body;
        }

        /// <summary>
        /// 保存最新测验统计
        /// </summary>
        /// <param name="paperId"></param>
        /// <param name="report"></param>
        /// <param name="saveFailedReport">上传失败是否保存到本地</param>
        /// <returns></returns>
        public async Task<bool> SaveLatestReportAsync(int paperId, LatestTestingReport report,bool saveFailedReport = true)
        {
            bool success = false;
            // report.TestingReport must be set, because its homeworkId forms both the save and the
            // bind URLs; a null there throws before any request is sent.
            string url = $"/ibook/api/classroom/testing/report/{report.TestingReport.homeworkId}";
            var result = await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(url, report).ConfigureAwait(false);
            if (result != null && result.BizSuccess)
            {
                var jObject = result.Body;
                // The save returns the new storage id in the body's id field; a missing or blank
                // id counts as failure and skips binding.
                if (jObject != null && !string.IsNullOrWhiteSpace(jObject["id"]?.ToString()))
                {
                    string storageId = jObject["id"].ToString();
                    //绑定
                    string bindUrl = $"/ibook/api/classroom/testing/bind/{report.TestingReport.homeworkId}/storage/{storageId}";
                    // Success needs both the save and this PUT, which binds the stored report to
                    // the homework; e.g. homeworkId 42 and id abc give bind/42/storage/abc.
                    var response = await RestSharpUtil.PutAsync(bindUrl).ConfigureAwait(false);
                    success = response.IsSuccessful;
                }
            }
            // On failure the report is written as JSON to FailedUploadReportFolder/{paperId}.json,
            // replacing any earlier file. Paper 123 gives 123.json, the same path
            // GetLocalLatestReport("123") reads. Write errors are not caught here.
            if (!success & saveFailedReport)
            {
                File.WriteAllText(JalleRenPath.FailedUploadReportFolder + "/" + paperId.ToString() + ".json", JsonConvert.SerializeObject(report));
            }

            return success;
        }

        /// <summary>
        /// 保存投票结果
        /// </summary>
        /// <param name="curriculumId"></param>
        /// <param name="classroomId"></param>
        /// <param name="studentIds"></param>
        /// <returns></returns>
        public async Task SaveVoteResultAsync(string curriculumId, string classroomId, List<string> studentIds)
        {
            // VOTE_END is sent by its enum name together with the student id list; the curriculum
            // and classroom ids go in the query string.
            var body = new
            {
                behaviorType = VoteBehaviorType.VOTE_END.ToString(),
                studentIds
            };
            string url = $"/ibook/api/classroom/behavior/class-activity?curriculumId={curriculumId}&classroomId={classroomId}";
            // The response is not inspected.
            await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(url, body).ConfigureAwait(false);
        }

        /// <summary>
        /// 获取本地保存失败的最近实用统计
        /// </summary>
        /// <param name="paperId"></param>
        /// <returns></returns>
        public LatestTestingReport GetLocalLatestReport(string paperId)
        {
            string filePath = JalleRenPath.FailedUploadReportFolder + "/" + paperId + ".json";
            if (System.IO.File.Exists(filePath))
            {
                // Deserializes the file left by SaveLatestReportAsync, and returns null when no
                // such file exists.
                return JsonConvert.DeserializeObject<LatestTestingReport>(System.IO.File.ReadAllText(filePath));
            }

            return null;
        }

        /// <summary>
        /// 推送测验统计结果
        /// </summary>
        /// <param name="testingResult"></param>
        /// <returns></returns>
        public async Task PushTestingReportAsync(TestingReport4Remote testingResult)
        {
            string url = "/ibook/api/classroom/testing/push/result";
            // The returned ResponseResult is not inspected, so only an exception from the request
            // reaches the caller.
            await RestSharpUtil.PostAsJsonAsync<ResponseResult>(url, testingResult).ConfigureAwait(false);
        }
        /// <summary>
        /// 推送测验学生答题情况（有一个学生答完，调用一次）
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentId"></param>
        /// <param name="studentAnswer"></param>
        /// <returns></returns>
        public async Task SubmitTestingStudentAnswerAsync(string testingId, string studentId, SmartAnswer studentAnswer)
        {
            // Called once for each student who finishes. The testing and student ids form the
            // path, the answer is the JSON body, and the response is not inspected.
            string url = "/ibook/api/classroom/testing/submit/question/" + testingId + "/" + studentId;
            await RestSharpUtil.PostAsJsonAsync<ResponseResult>(url, studentAnswer).ConfigureAwait(false);
        }
    }
}
