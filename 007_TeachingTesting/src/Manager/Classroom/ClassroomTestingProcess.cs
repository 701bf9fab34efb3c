/*
 * Publishes a classroom test through the testing service, then reshapes the returned JSON before
 * passing it with the student list to InitClassroomService. Speaking-word papers for course ids 12
 * and 28 are revised, and course 12 keeps only the first answer of each question. Answer-sheet
 * papers get local preview URLs, fetched concurrently per resource and written onto the shared
 * paper object under a lock. Submit and end calls go straight to the testing service with the
 * CLASS_GENERAL source. ErrorCallback fires on a failed publish, and SuccessCallback fires only
 * after initialisation finishes.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Teaching.ApiHub;
using Teaching.Core;
using Teaching.Core.Model.Result;
using Teaching.Core.Native;
using Teaching.Core.Util;
using Teaching.Model;
using Teaching.Model.Document;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Testing.Manager.Factory;
using Teaching.Testing.Service;
using Teaching.Testing.Service.Classroom;

namespace Teaching.Testing.Manager.Classroom
{
    /// <summary>
    /// 教学测试流程类
    /// </summary>
    public class ClassroomTestingProcess : TestingProcess, IInitTesting
    {
        private static readonly List<string> CourseIds = new List<string> { "12", "28" };

        public override async Task PublishTestingAsync(PublishTestingDto dto)
        {
            var response = await TestingService.PublishTestingAsync(dto).ConfigureAwait(false);
            // A null response, a business failure or a missing body stops here before any local
            // initialisation, and the message passed is null when the response itself is null.
            if (response == null || !response.BizSuccess || null == response.Body)
            {
                ErrorCallback?.Invoke(response?.Message);
                return;
            }

            async Task InitTestingAsync()
            {
                await ReviseTestingDataAsync(dto.PaperType, response.Body).ConfigureAwait(false);

                // Stores the enum name as a string in the testing node, after revision and before
                // initialisation reads the body.
                response.Body["testing"]["paperType"] = dto.PaperType.ToString();

                InitTestingData(response.Body, dto.Students);
            }

            // Revision and initialisation run on the thread pool and are awaited, so
            // SuccessCallback is raised only after they complete, and an exception there
            // propagates rather than reaching ErrorCallback.
            await Task.Run(new Func<Task>(InitTestingAsync)).ConfigureAwait(false);
            SuccessCallback?.Invoke();
        }

        static async Task ReviseTestingDataAsync(PaperType paperType, JObject obj)
        {
            if (paperType == PaperType.SPEAKING_WORD)
            {
                ReviseSpeakingWordData(obj);
            }
            if (paperType == PaperType.ANSWER_SHEET)
            {
                // The revised paper is assigned back over the paper node.
                obj["paper"] = await ReviseAnswerSheetDataAsync(obj["paper"]?.ToObject<JObject>()).ConfigureAwait(false);
            }
        }
        private static async Task<JObject> ReviseAnswerSheetDataAsync(JObject paper)
        {
            var ip = MivevoNetServer.Inst.CurrentNetworkAdapterIPV4;
            var port = NginxUtil.WebPort;
            var hostUrl = $"http://{ip}:{port}";

            // Only papers whose paperSource is ANSWER_SHEET are changed, and any other paper or an
            // empty resource list is returned as it was.
            if (paper["paperSource"] != null && paper["paperSource"].ToString().Equals("ANSWER_SHEET"))
            {
                var resources = paper["resources"]?.ToObject<JArray>();
                if (resources != null && resources.Count > 0)
                {
                    // One preview lookup per resource runs concurrently, and all of them write
                    // into the same paper object, which is why SetPreviewUrlAsync locks it.
                    var tasks = new List<Task>();
                    resources.ToList().ForEach(resource =>
                    {
                        tasks.Add(SetPreviewUrlAsync(paper, resource));
                    });

                    await Task.WhenAll(tasks);
                }
            }
            return paper;
        }
        private static async Task SetPreviewUrlAsync(JObject paper, JToken resource)
        {
            var service = resource["service"]?.ToString();
            var provider = resource["provider"]?.ToString();
            var resourceId = resource["resourceId"]?.ToString();

            var response = await ApiClientFactory
                .BuildApiClient(ClientType.Classroom).Default.DocumentApi
                .GetWordPdfPreviewInfoAsync(resourceId, service, provider, true).ConfigureAwait(false);
            // A failed lookup returns quietly and leaves this resource's fields on the paper
            // unset.
            if (!response.BizSuccess || null == response.Body)
            {
                return;
            }

            IList<PreviewFileInfo> previewFileInfos = response.Body.Document?.PreviewInfo?.PreviewFileInfos;
            if (previewFileInfos == null)
            {
                return;
            }
            var ip = MivevoNetServer.Inst.CurrentNetworkAdapterIPV4;
            var port = NginxUtil.WebPort;
            var hostUrl = $"http://{ip}:{port}";

            var previewUrls = new JArray();
            string extension = "";
            foreach (var previewFile in previewFileInfos)
            {
                if (previewFile.PreviewUnitList != null)
                {
                    foreach (var previewUnit in previewFile.PreviewUnitList)
                    {
                        // The extension is overwritten for each unit, so it ends up holding the
                        // last unit's value, e.g. a final URL ending in page3.png gives png.
                        extension = new Uri(previewUnit.FileUrl).Segments.LastOrDefault()?.Split('.').LastOrDefault();
                        // Swaps the known local page host for this machine's IPv4 address and web
                        // port.
                        var url = previewUnit.FileUrl.Replace(JalleRenUrl.LocalPageHost, hostUrl);
                        previewUrls.Add(url);
                    }
                }
            }

            lock (paper)
            {
                // PAPER_REFERENCE fills previewUrls and PAPER_EXPLANATION fills explanationUrls,
                // and any other bizType is discarded.
                if (resource["bizType"].ToString().Equals("PAPER_REFERENCE"))
                {
                    paper["previewExtension"] = extension;
                    paper["previewUrls"] = previewUrls;
                }
                else if (resource["bizType"].ToString().Equals("PAPER_EXPLANATION"))
                {
                    paper["explanationExtension"] = extension;
                    paper["explanationUrls"] = previewUrls;
                }
            }
        }

        private static void ReviseSpeakingWordData(JObject data)
        {
            var courseId = data["paper"]?["courseId"]?.ToString();
            // Courses 12 and 28 both enter this branch, but only course 12 trims answers: a
            // question with answers [A, B] ends up with [A].
            if (CourseIds.Contains(courseId))
            {
                var questions = data["paper"]?["questions"]?.ToObject<JArray>();
                foreach (var item in questions)
                {
                    if (courseId == "12")
                    {
                        var answers = new JArray();
                        answers.Add(item["answers"]?.AsEnumerable().FirstOrDefault());
                        item["answers"] = answers;
                    }
                }
                data["paper"]["questions"] = questions;
            }
        }

        /// <summary>
        /// Creates a new InitClassroomService on each call and hands it the JSON body and the
        /// students.
        /// </summary>
        public void InitTestingData<T>(T t, List<StudentDto> students)
        {
            IInitService service = new InitClassroomService();
            service.InitTesting(t, students);
        }

        public override async Task StudentSubmitAnswerAsync(SubmitAnswerDto dto)
        {
            // Runs the synchronous service call on the thread pool so that callers can await it.
            await Task.Run(() => TestingService.StudentSubmitAnswer(dto)).ConfigureAwait(false);
        }

        public override async Task StudentSubmitTestingAsync(string testingId, string studentId)
        {
            await Task.Run(() => TestingService.StudentSubmitTesting(testingId, studentId, TestingSource.CLASS_GENERAL))
                .ConfigureAwait(false);
        }

        public override void EndTesting(string testingId)
        {
            TestingService.EndTesting(testingId, TestingSource.CLASS_GENERAL);
        }
    }
}
