/*
 * Publishes a classroom test through TestingService and then, on a background task, rewrites the
 * returned JSON for speaking-word and answer-sheet papers, stamps the paper type into it and
 * passes it with the student list to the classroom init service. Success or error is then reported
 * through the inherited callbacks. Answer submission, paper submission and ending the test are
 * forwarded to TestingService tagged as TestingSource.Classroom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalleRen.Core;
using JalleRen.Core.Native;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Testing.Manager.Factory;
using JalleRen.Testing.Service;
using JalleRen.Testing.Service.Classroom;
using Newtonsoft.Json.Linq;

namespace JalleRen.Testing.Manager.Classroom
{
    /// <summary>
    /// 课堂检测流程
    /// </summary>
    public class ClassroomTestingProcess : TestingProcess,IInitTesting
    {
        // 说话填空题课程id列表
        private static readonly List<string> CourseIds = new List<string>() { "12", "28" };

        public override async Task PublishTestingAsync(PublishTestingDto dto)
        {
            var response = await TestingService.PublishTestingAsync(dto).ConfigureAwait(false);
            // A null response, a business failure or a missing body all take the error path, and
            // nothing is initialised.
            if (response == null || !response.BizSuccess || response.Body == null)
            {
                // The message is null when no response came back at all.
                this.ErrorCallback?.Invoke(response?.Message);
            }
            else
            {
                // Revision and stamping must run before InitTestingData, because the init service
                // receives this same Body object. The answer-sheet revision blocks on an HTTP
                // call, so this work runs off the caller's thread.
                await Task.Run(() =>
                {
                    ReviseTestingData(dto.PaperType, response.Body);
                    // This stores the enum name as a string, for example "ANSWER_SHEET". It
                    // requires a "testing" object in the body.
                    response.Body["testing"]["paperType"] = dto.PaperType.ToString();

                    this.InitTestingData(response.Body, dto.Students);
                }).ConfigureAwait(false);

                // With ConfigureAwait(false), this callback may run on a thread-pool thread and
                // not the caller's context.
                this.SuccessCallback?.Invoke();
            }
        }

        /// <summary>
        /// Only SPEAKING_WORD and ANSWER_SHEET papers are changed; every other type passes through
        /// untouched.
        /// </summary>
        private static void ReviseTestingData(PaperType paperType, JObject obj)
        {
            if (paperType == PaperType.SPEAKING_WORD)
            {
                ReviseSpeakingWordData(obj);
            }

            if (paperType == PaperType.ANSWER_SHEET)
            {
                // The revised paper is assigned back under "paper" so that the preview fields end
                // up in the body.
                obj["paper"] = ReviseAnswerSheetData(obj["paper"]?.ToObject<JObject>());
            }
        }

        /// <summary>
        /// 修正答题卡的数据
        /// </summary>
        private static JObject ReviseAnswerSheetData(JObject paper)
        {
            string host = MivevoNetServer.Inst.CurrentNetworkAdapterIPV4;//获取局域网IP
            string beforeUrl = "http://" + host + ":" + NginxUtil.WebPort;//拼接web端初始url
            if (paper["paperSource"] != null && paper["paperSource"].ToString().Equals("ANSWER_SHEET"))
            {
                //通过Word路径获取预览文档url
                var resources = paper["resources"]?.ToObject<JArray>();
                // Only the first resource is used for the preview lookup.
                if (resources != null && resources.Count > 0)
                {
                    var service2 = resources[0]["service"]?.ToString();
                    //试卷服务商 1：viewshare的试卷 2：hz的试题
                    var paperProvider = resources[0]["provider"]?.ToString();
                    //文档ID
                    var resourceId = resources[0]["resourceId"]?.ToString();


                    var client = ApiHub.ApiClientFactory.BuildApiClient(ClientType.Jalleren).Default;
                    // This call blocks synchronously until the preview info returns.
                    var h = client.DocumentApi.GetWordPdfPreviewInfoAsync(resourceId, service2, paperProvider).ConfigureAwait(false)
                    .GetAwaiter()
                    .GetResult();

                    // When the lookup fails or has no preview files, the paper is returned without
                    // preview fields.
                    if (h.BizSuccess && h.Body?.Document?.PreviewInfo?.PreviewFileInfos != null)
                    {
                        JArray fileUrls = new JArray();
                        string previewExtension = "";
                        foreach (var previewFileInfoDto in h.Body.Document.PreviewInfo.PreviewFileInfos)
                        {
                            if (previewFileInfoDto.PreviewUnitList != null)
                                foreach (var previewUnit in previewFileInfoDto.PreviewUnitList)
                                {
                                    // This is reassigned for every unit, so the stored extension
                                    // is the one from the last unit's URL.
                                    previewExtension =  new Uri(previewUnit.FileUrl).Segments.LastOrDefault()
                                        ?.Split('.').LastOrDefault();
                                    var url = previewUnit.FileUrl.Replace(JalleRenUrl.LocalPageHost, beforeUrl);
                                    fileUrls.Add(url);
                                }
                        }

                        paper["previewExtension"] = previewExtension;
                        paper["previewUrls"] = fileUrls;
                    }
                }
            }
            return paper;
        }

        /// <summary>
        ///修正说话填词题的数据
        /// </summary>
        private static void ReviseSpeakingWordData(JObject data)
        {
           
            var courseId = data["paper"]?["courseId"]?.ToString();

            // Only courses "12" and "28" are revised.
            if (CourseIds.Contains(courseId))//说话填词
            {
                var questions = data["paper"]?["questions"]?.ToObject<JArray>();
                foreach (var question in questions)
                {
                    if (courseId == "12")
                    {
                        // For course "12", every question keeps only its first answer; for
                        // example, ["a","b"] becomes ["a"]. Course "28" questions pass through
                        // unchanged.
                        var arr = new JArray() { question["answers"]?.FirstOrDefault() };
                        question["answers"] = arr;
                    }
                }

                // The revised array replaces the original questions list in the paper.
                data["paper"]["questions"] = questions;
            }
        }

        public void InitTestingData<T>(T t, List<StudentDto> students)
        {
            // A new InitClassroomService is created on each call.
            IInitService init = new InitClassroomService();
            init.InitTesting(t, students);
        }

        public override void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            TestingService.StudentSubmitAnswer(dto);
        }

        public override void StudentSubmitTesting(string testingId, string studentId)
        {
            TestingService.StudentSubmitTesting(testingId, studentId,TestingSource.Classroom);
        }

        public override void EndTesting(string testingId)
        {
            TestingService.EndTesting(testingId, testingSource: TestingSource.Classroom);
        }
    }
}
