// Stand-in for the product's web API: classroom tests (TestingApi of 005). A paper the data holds is published
// as a testing for the class of the teacher's open classroom; blanks are marked against the standard answers sent
// with them; the latest report of a testing is kept and bound to it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.WebApi
{
    public partial class ApiData
    {
        /// <summary>The papers a teacher can publish: id, title, paperType, paperSource, questions (as the client reads them).</summary>
        public List<JObject> Papers { get; set; } = new List<JObject>();
    }

    public partial class ApiServer
    {
        /// <summary>
        /// Testing ids go on from the clock, as a server's do from run to run: the client keeps answers by testing id.
        /// Milliseconds (below 2e9, so that int holds them): a run started seconds after another takes none of its ids.
        /// </summary>
        private int lastTestingId = (int)(NowMilliseconds() % 2000000000);
        private int lastStorageId;

        /// <summary>Each testing published: { testing, paper }, as answered.</summary>
        public List<JObject> Testings { get; } = new List<JObject>();
        /// <summary>storage id → latest report saved</summary>
        public Dictionary<string, JObject> Reports { get; } = new Dictionary<string, JObject>();
        /// <summary>testing id → storage id of the report bound to it</summary>
        public Dictionary<string, string> ReportBindings { get; } = new Dictionary<string, string>();

        private void MapTesting()
        {
            Map("POST", "ibook/api/classroom/testing/publish/test/{paperId}", PublishTesting);
            Map("POST", "ibook/question-review-api/single", MachineCheck);
            Map("POST", "ibook/api/classroom/testing/latest", LatestTestings);
            Map("GET", "ibook/api/classroom/testing/report/{storageId}", LatestReport);
            Map("POST", "ibook/api/classroom/testing/report/{testingId}", SaveReport);
            Map("PUT", "ibook/api/classroom/testing/bind/{testingId}/storage/{storageId}", BindReport);
        }

        private JObject TestingOf(string testingId)
        {
            return Testings.Select(t => (JObject)t["testing"]).FirstOrDefault(t => (string)t["id"] == testingId);
        }

        /// <summary>
        /// ?model= the testing mode. The testing is for the class of the teacher's open classroom.
        /// </summary>
        private Reply PublishTesting(Call call)
        {
            var paper = Data.Papers.FirstOrDefault(p => (string)p["id"] == call.Param("paperId"));
            if (paper == null)
            {
                return Fail(404, $"Paper not found: {call.Param("paperId")}");
            }
            var room = CurrentClassroom(call.User);
            if (room?.Status != Opening)
            {
                return Fail(404, "No curriculum is open");
            }

            var testing = new JObject
            {
                ["id"] = ++lastTestingId,
                ["title"] = paper["title"],
                ["questionTotal"] = ((JArray)paper["questions"]).Count,
                ["clasz"] = room.ClassId,
                ["gradeId"] = room.Curriculum.GradeId,
                ["subjectId"] = room.Curriculum.SubjectId,
                ["curriculumId"] = room.Curriculum.Id,
                ["model"] = call.Param("model"),
                ["paperId"] = paper["id"],
                ["paperType"] = paper["paperType"] ?? "NORMAL",
                ["gmtCreate"] = Now()
            };
            var published = new JObject { ["testing"] = testing, ["paper"] = paper };
            Testings.Add(published);
            return Ok(published);
        }

        /// <summary>
        /// Marks each blank: PERFECT when the student's answer is the standard answer sent with it (trimmed, case
        /// ignored), else FAULT (an empty answer too).
        /// </summary>
        private Reply MachineCheck(Call call)
        {
            var results = call.Json["studentAnswers"].Select(a =>
            {
                var answer = ((string)a["answer"])?.Trim();
                var right = !string.IsNullOrEmpty(answer) && string.Equals(answer, ((string)a["value"])?.Trim(), StringComparison.OrdinalIgnoreCase);
                return new { code = (string)a["name"], score = right ? 1 : 0, status = right ? "PERFECT" : "FAULT" };
            }).ToList();
            return Ok(new { questionId = (string)call.Json["questionId"], childrenQuestionNo = (int?)call.Json["childrenQuestionNo"] ?? 0, results });
        }

        /// <summary>
        /// Body: classId, paperIds. The testings of those papers published for the class, latest first, each
        /// with the storage id of its bound report.
        /// </summary>
        private Reply LatestTestings(Call call)
        {
            var paperIds = call.Json["paperIds"]?.Select(p => (string)p).ToList() ?? new List<string>();
            return Ok(Testings.Select(t => (JObject)t["testing"])
                .Where(t => (int)t["clasz"] == call.IntParam("classId") && paperIds.Contains((string)t["paperId"]))
                .Reverse()
                .Select(t => new
                {
                    id = (int)t["id"],
                    storageId = ReportBindings.TryGetValue((string)t["id"], out var storageId) ? storageId : null,
                    paperId = (string)t["paperId"],
                    title = (string)t["title"],
                    questionTotal = (int)t["questionTotal"],
                    subjectId = (int)t["subjectId"],
                    model = (string)t["model"]
                }));
        }

        private Reply LatestReport(Call call)
        {
            return Reports.TryGetValue(call.Param("storageId"), out var report)
                ? Ok(report)
                : Fail(404, $"Report not found: {call.Param("storageId")}");
        }

        /// <summary>
        /// Keeps the report of a testing this server published; answers its storage id.
        /// </summary>
        private Reply SaveReport(Call call)
        {
            if (TestingOf(call.Param("testingId")) == null)
            {
                return Fail(404, $"Testing not found: {call.Param("testingId")}");
            }
            var storageId = (++lastStorageId).ToString();
            Reports[storageId] = call.Json;
            return Ok(new { id = storageId });
        }

        private Reply BindReport(Call call)
        {
            if (TestingOf(call.Param("testingId")) == null || !Reports.ContainsKey(call.Param("storageId")))
            {
                return Fail(404, "Testing or report not found");
            }
            ReportBindings[call.Param("testingId")] = call.Param("storageId");
            return Ok();
        }
    }
}
