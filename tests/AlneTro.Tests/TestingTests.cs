/*
 * Drives classroom tests and class questions through TestingManager against ApiFixture's server
 * and the local SQLite store. Each test instance signs the teacher in, makes sure class 301 has an
 * open curriculum, caches its three students and creates the report tables; Dispose ends and
 * removes the curriculum again. Publish sets the classroom category, builds a factory, publishes a
 * paper and returns the process, the report and the testing id taken from the cache. The tests
 * then feed answers through the process and read results back through ClassroomReport,
 * ClassQuestionReport or the report. The category must be set before BuildTestingFactory, because
 * the factory's process and report follow it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalleRen.ApiHub;
using JalleRen.Core;
using JalleRen.Core.Managers;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Curriculum;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Behavior;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Repository.File;
using JalleRen.Service.Manager;
using JalleRen.Testing.Manager;
using JalleRen.Testing.Manager.ClassQuestion;
using JalleRen.Testing.Manager.Classroom;
using JalleRen.Testing.Manager.Factory;
using JalleRen.Testing.Service;
using Newtonsoft.Json;
using Stubs.WebApi;
using Question = JalleRen.Model.Testing.Question;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// Classroom tests and class questions (002) as the teaching-side program drives them: TestingManager's factory
    /// gives the process that publishes a paper (to the API stand-in) and takes the students' answers into the local
    /// SQLite store, and the report that reads them back. The teacher signs in and teaches class 301 (three students).
    /// </summary>
    [Collection(ApiFixture.Name)]
    public class TestingTests : IDisposable
    {
        /// <summary>
        /// The tests use questions q1 to q7 of paper 9001 and s1 to s3 of paper 9002.
        /// </summary>
        private const string ScoringPaper = "9001";
        private const string ClassTestPaper = "9002";

        private readonly ApiServer server = ApiFixture.Server;
        private readonly ApiClient api;
        private readonly string accessToken;
        private readonly List<StudentDto> students;

        public TestingTests()
        {
            // Signs in directly as "teacher" rather than through ApiFixture.SignIn. The access
            // token is kept so that a test can revoke it on the server.
            var token = new RestSharpUtil(JalleRenUrl.ApiUrl, false).PostAsFormDataAsync<Token>("/ibook/oauth/token",
                new Dictionary<string, string> { { "grant_type", "password" }, { "username", "teacher" }, { "password", "teacher123" } }).Result;
            accessToken = token.AccessToken;
            // The refresh callback yields null, so a revoked token is never replaced. The upload
            // test relies on this to make its second upload fail.
            TokenManager.Inst.Init(token.AccessToken, token.RefreshToken, token.ExpiresIn, _ => Task.FromResult<Token>(null));
            api = ApiClientFactory.BuildApiClient(ClientType.Jalleren).Default;

            var room = api.CurriculumApi.GetClassroomAsync().Result;
            // An open classroom is reused only when it is class 301. Any other is ended first, and
            // a new curriculum is created; its id must be positive.
            if (room?.ClassId != 301)
            {
                if (room != null)
                {
                    api.CurriculumApi.EndCurriculumAsync(room.Curriculum.Id).Wait();
                }
                Assert.True(api.CurriculumApi.CreateCurriculumAsync(new CurriculumDto { ClassId = 301, SubjectId = 2, CatalogName = "集合" }).Result > 0);
            }
            // Ids become strings and every student starts online. The API's order fixes who Zhang,
            // Li and Wang are.
            students = api.ClassApi.GetClassWithStudentsAsync().Result.Body.Students
                .Select(s => new StudentDto { Id = s.Id.ToString(), Name = s.FullName, Online = true, CapitalizeInitial = s.Initial }).ToList();
            // The teaching program keeps its class list in the cache that the answer store reads names from, and
            // makes the lesson's work folder.
            LocalCacheHelper.SetCache(CacheKey.StudentsCacheKey, students);
            JalleRenPath.CreateLoginedDirectory("王老师", "（高一）", "1班", "数学");
            // The tables must exist before any answer is stored.
            TestingManager.CreateTestingReportTables();
        }

        /// <summary>The class is ended and removed again, so that other tests find no curriculum of this teacher.</summary>
        public void Dispose()
        {
            // Ending and removing the curriculum leaves no open curriculum for the next test's
            // constructor to find.
            var room = api.CurriculumApi.GetClassroomAsync().Result;
            if (room != null)
            {
                api.CurriculumApi.EndCurriculumAsync(room.Curriculum.Id).Wait();
                api.CurriculumApi.RemoveCurriculumAsync().Wait();
            }
        }

        /// <summary>
        /// Zhang, Li and Wang index the list in order: first, second and third.
        /// </summary>
        private string Zhang => students[0].Id;
        private string Li => students[1].Id;
        private string Wang => students[2].Id;

        private static string Answers(params string[] values)
        {
            // Builds a JSON array with one StandardAnswer per value, numbered from 1. For example,
            // Answers("3", "y") gives items named "1" and "2" with values "3" and "y".
            return JsonConvert.SerializeObject(values.Select((v, i) => new StandardAnswer { name = (i + 1).ToString(), value = v, desc = v }));
        }

        private async Task<(TestingProcess process, IReport report, string testingId)> Publish(string paperId, TestingMode mode = TestingMode.DEFAULT)
        {
            // Publish sets the category on each call, because other tests switch it to
            // LatestReport or reset it.
            TestingManager.SetTestingCategory(TestingSource.Classroom);
            var factory = TestingManager.BuildTestingFactory();
            var process = factory.BuildTesting();
            string error = null;
            // A null message is stored as "", so any error call, even one with no text, fails
            // Assert.Null.
            process.ErrorCallback = message => error = message ?? "";
            await process.PublishTestingAsync(new PublishTestingDto { PaperId = paperId, PaperType = PaperType.NORMAL, TestingMode = mode, TestingSource = TestingSource.Classroom, Students = students });
            Assert.Null(error);
            // The testing id is read from the cache, where publishing has put the testing.
            return (process, factory.BuildReport(), CacheService.GetCacheTesting().Id);
        }

        private static StudentAnswer Stored(string testingId, string questionId, string questionNo, string studentId)
        {
            // Single throws unless exactly one stored answer belongs to the student.
            return ClassroomReport.GetQuestionStudentAnswers(testingId, questionId, questionNo).Single(a => a.StudentId == studentId);
        }

        [Theory]
        [InlineData("single choice", "q1", "1", 0, new[] { "B" }, AnswerStatus.PERFECT, 1)]
        [InlineData("multiple choice, all right", "q2", "2", 0, new[] { "ABD" }, AnswerStatus.PERFECT, 2)]
        [InlineData("multiple choice, partly right", "q2", "2", 1, new[] { "AB" }, AnswerStatus.PARTIAL, 1)]
        [InlineData("multiple choice, wrong", "q2", "2", 2, new[] { "AC" }, AnswerStatus.FAULT, 0)]
        [InlineData("judgement", "q3", "3", 0, new[] { "T" }, AnswerStatus.PERFECT, 1)]
        [InlineData("judgement, a fragment of the accepted words", "q3", "3", 1, new[] { "," }, AnswerStatus.FAULT, 0)]
        [InlineData("blank fill, marked by the review service", "q4", "4", 0, new[] { "3", "y" }, AnswerStatus.PARTIAL, 1)]
        [InlineData("subjective", "q5", "5", 0, new[] { "因为 a>b" }, AnswerStatus.ANSWER, 0)]
        public async Task EachQuestionTypeIsScoredWhenTheAnswerComesIn(string type, string questionId, string questionNo, int student,
            string[] answer, AnswerStatus status, int correctItems)
        {
            // Every row publishes a fresh testing, so rows never see one another's answers.
            var (process, _, testingId) = await Publish(ScoringPaper);

            process.StudentSubmitAnswer(new SubmitAnswerDto
            {
                TestingId = testingId, QuestionId = questionId, QuestionNo = questionNo, StudentId = students[student].Id, StudentAnswerText = Answers(answer)
            });

            var stored = Stored(testingId, questionId, questionNo, students[student].Id);
            Assert.True(stored.IsSubmitted, type);
            Assert.Equal(status, stored.AnswerStatus);
            Assert.Equal(correctItems, stored.CorrectItem);
        }

        [Fact]
        public async Task AnAiMarkedEssayKeepsTheAisScoreAndIsBandedByItsShareOfTheFullScore()
        {
            var (process, report, testingId) = await Publish(ScoringPaper, TestingMode.AI);

            // The AI's score, 42 of a full 50, is submitted along with the answer. The stored row
            // keeps 42 and counts no correct items.
            process.StudentSubmitAnswer(new SubmitSpecialAnswerDto
            {
                TestingId = testingId, QuestionId = "q6", QuestionNo = "6", StudentId = Zhang, QuestionTag = QuestionTag.WRITING, IsAIAnswer = true,
                StudentAnswerText = Answers("My holiday ..."), Score = 42, FullScore = 50,
                DimensionData = new Dictionary<TestingDimensionType, int?> { { TestingDimensionType.WordScore, 9 } }
            });
            process.StudentSubmitTesting(testingId, Zhang);

            var stored = Stored(testingId, "q6", "6", Zhang);
            Assert.Equal(AnswerStatus.ANSWER, stored.AnswerStatus);
            Assert.Equal(0, stored.CorrectItem);
            Assert.Equal(42, stored.Score);
            var bands = report.GetQuestionReport("q6", 6).optionReports.ToDictionary(o => o.optionName, o => o.optionStudents.Select(s => s.studentId).ToList());
            Assert.Equal(new[] { Zhang }, bands["一档"]);
            // Zhang, with 42 of 50 (84%), lands in the first band. Li and Wang, who handed in
            // nothing, land in the fourth.
            Assert.Equal(new[] { Li, Wang }, bands["四档"]);
        }

        [Fact]
        public async Task ACompositeScoresEachPartByItsTypeAndBandsTheStudentByTheWhole()
        {
            var (process, report, testingId) = await Publish(ScoringPaper);

            process.StudentSubmitAnswer(new SubmitAnswerDto { TestingId = testingId, QuestionId = "q7", QuestionNo = "7", StudentId = Zhang, StudentAnswerText = Answers("C") });
            // The parts of composite q7 share one question id and differ only by QuestionNo, 7 and
            // 8. Each part is stored and scored on its own.
            process.StudentSubmitAnswer(new SubmitAnswerDto { TestingId = testingId, QuestionId = "q7", QuestionNo = "8", StudentId = Zhang, StudentAnswerText = Answers("F") });
            process.StudentSubmitTesting(testingId, Zhang);

            Assert.Equal(AnswerStatus.PERFECT, Stored(testingId, "q7", "7", Zhang).AnswerStatus);
            Assert.Equal(AnswerStatus.PERFECT, Stored(testingId, "q7", "8", Zhang).AnswerStatus);
            var question = report.GetQuestionReport("q7", 7);
            Assert.Equal(QuestionTag.NORMAL_COMPOSITE, question.questionTag);
            var bands = question.optionReports.ToDictionary(o => o.optionName, o => o.optionStudents.Select(s => s.studentId).ToList());
            Assert.Equal(new[] { Zhang }, bands["A档"]);
            Assert.Equal(new[] { Li, Wang }, bands["D档"]);
        }

        [Fact]
        public async Task AClassroomTestReportsEachStudentTheAveragesAndTheDistribution()
        {
            var (process, report, testingId) = await Publish(ClassTestPaper);

            // Zhang gives the answers the scoring rows mark as right. Li gives the partly right
            // "AB" on s2, and Wang answers nothing.
            foreach (var (student, answers) in new[] { (Zhang, new[] { "B", "ABD", "T" }), (Li, new[] { "B", "AB", "T" }) })
            {
                for (var i = 0; i < 3; i++)
                {
                    process.StudentSubmitAnswer(new SubmitAnswerDto
                    {
                        TestingId = testingId, QuestionId = "s" + (i + 1), QuestionNo = (i + 1).ToString(), StudentId = student, StudentAnswerText = Answers(answers[i])
                    });
                }
                process.StudentSubmitTesting(testingId, student);
            }

            var complex = report.GetComplexReport(testingId);
            var byStudent = complex.studentAnswerReports.ToDictionary(r => r.studentId);
            Assert.Equal(100, byStudent[Zhang].correctRate);
            // The figures fit a partly right answer counting 50: Li gets (100 + 50 + 100) / 3 =
            // 83.3. Per question, Wang's 0 is included, so s2 comes to (100 + 50 + 0) / 3 = 50.
            Assert.Equal(83.3, byStudent[Li].correctRate);
            Assert.Equal(0, byStudent[Wang].correctRate);
            Assert.Equal(new[] { 3, 3, 0 }, new[] { Zhang, Li, Wang }.Select(s => byStudent[s].submitQuestionCount));
            Assert.Equal(new[] { 66.7, 50, 66.7 }, complex.questionCorrectRates.Select(q => q.avgCorrectRate));
            // The three counts sum to 2, so Wang, who handed in nothing, is in none of them.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { complex.classSubmitReport.excellentStudentCount, complex.classSubmitReport.goodStudentCount, complex.classSubmitReport.generalStudentCount });
            // Wang is online but has not answered s1.
            Assert.Equal(new[] { Wang }, TestingService.GetNotSubmitButOnlineStudents(testingId, "s1").Select(s => s.Id));
        }

        [Fact]
        public async Task ReportsComeWhenNobodyIsOnlineOrAnAnswerHoldsNoValue()
        {
            var (process, report, testingId) = await Publish(ClassTestPaper);
            process.StudentSubmitAnswer(new SubmitAnswerDto { TestingId = testingId, QuestionId = "s1", QuestionNo = "1", StudentId = Zhang, StudentAnswerText = Answers(new string[] { null }) });
            // This is 3 with only one answer in, so the count is of the class's students rather
            // than of answers. An answer with a null value does not stop the report from being
            // built.
            Assert.Equal(3, report.GetQuestionReport("s1", 1).submitTestCount);

            // A paper published before any student's device is online.
            students.ForEach(s => s.Online = false);
            (_, report, testingId) = await Publish(ClassTestPaper);
            Assert.Equal(0, report.GetPaperReport(testingId).avgScore);

            // A class question ended while nobody is online ends all the same: each student's answer time ends then.
            var (classQuestionProcess, classQuestion) = await PublishClassQuestion();
            classQuestionProcess.EndTesting(classQuestion.Id);
            // All three students get an end stamp, though none of them was online.
            Assert.Equal(3, ClassQuestionReport.GetStudentReport().Count(s => s.AnswerEndStamp > 0));
        }

        [Fact]
        public async Task TheLatestReportIsSavedToTheServerOrKeptLocallyWhenTheUploadFails()
        {
            var (process, _, testingId) = await Publish(ClassTestPaper);
            process.StudentSubmitAnswer(new SubmitAnswerDto { TestingId = testingId, QuestionId = "s1", QuestionNo = "1", StudentId = Zhang, StudentAnswerText = Answers("B") });
            // The testing is ended before the latest report is generated from it.
            process.EndTesting(testingId);

            var latest = ClassroomReport.GenerateLatestReport(testingId, "1.0");
            Assert.True(await api.TestingApi.SaveLatestReportAsync(int.Parse(ClassTestPaper), latest));

            // ReportBindings maps the testing id to the storage id the server assigned. Class
            // 301's latest testing for the paper must carry that same id.
            var storageId = server.ReportBindings[testingId];
            Assert.Equal(storageId, (await api.TestingApi.GetLatestTestingAsync(301, new List<string> { ClassTestPaper })).First().StorageId);
            // The downloaded report is cached, and the category is switched to LatestReport, so
            // the factory's report reads the cache rather than SQLite.
            LocalCacheHelper.SetCache(CacheKey.LatestReportCacheKey, await api.TestingApi.GetLatestTestingReportAsync(storageId));
            TestingManager.SetTestingCategory(TestingSource.LatestReport);
            var saved = TestingManager.BuildTestingFactory().BuildReport();
            // The title starts with the catalog name the constructor gave the curriculum.
            Assert.Equal("集合 随堂测", saved.GetComplexReport(testingId).title);
            Assert.Equal(3, saved.GetQuestionReport("s1").submitTestCount);

            // The teacher's session ends on the server before the next upload.
            lock (server.Gate)
            {
                server.AccessTokens.Remove(accessToken);
            }
            var failedFile = Path.Combine(JalleRenPath.FailedUploadReportFolder, ClassTestPaper + ".json");
            // The old file is deleted first, so that Exists proves this failed upload wrote it.
            // The file is named by the paper id.
            File.Delete(failedFile);

            Assert.False(await api.TestingApi.SaveLatestReportAsync(int.Parse(ClassTestPaper), latest));
            Assert.True(File.Exists(failedFile));
            // The local copy, looked up by paper id, holds this testing's id.
            Assert.Equal(int.Parse(testingId), api.TestingApi.GetLocalLatestReport(ClassTestPaper).TestingReport.homeworkId);
        }

        /// <summary>A class question holding one multiple-choice question, "cq1", published to the class.</summary>
        private async Task<(TestingProcess process, ClassQuestion classQuestion)> PublishClassQuestion()
        {
            // Resets whatever category an earlier Publish set before the factory is built.
            TestingManager.ResetTestingCategory();
            var process = TestingManager.BuildTestingFactory().BuildTesting();
            var classQuestion = new ClassQuestion
            {
                Id = "cq" + DateTime.Now.Ticks, ClassId = 301, AnswerMethod = AnswerType.Class,
                Questions = new List<Question> { new Question { Id = "cq1", QuestionNo = 1, QuestionTag = QuestionTag.MULTI_CHOICE, ChoiceCount = 4 } }
            };
            // The class question is cached before publishing, since the publish request names no
            // class question.
            TestingService.SetCacheClassQuestion(classQuestion);
            await process.PublishTestingAsync(new PublishTestingDto { TestingSource = TestingSource.ClassQuestion, Students = students });
            return (process, classQuestion);
        }

        [Fact]
        public async Task AClassQuestionWaitsForEveryOnlineStudentAndIsMarkedByTheTeachersAnswer()
        {
            var (process, classQuestion) = await PublishClassQuestion();

            foreach (var (student, answer) in new[] { (Zhang, "ABD"), (Li, "AB"), (Wang, "C") })
            {
                // This stays false before each of the three hand-ins and turns true only after the
                // last one.
                Assert.False(TestingService.IsAllSubmit());
                process.StudentSubmitAnswer(new SubmitClassQuestionAnswerDto { IsClassQuestion = true, QuestionId = "cq1", StudentId = student, StudentAnswerText = answer });
                process.StudentSubmitTesting(classQuestion.Id, student);
            }
            Assert.True(TestingService.IsAllSubmit());

            // Marking against "ABD": Zhang is right, Li partly right and Wang wrong, so (100 + 50
            // + 0) / 3 = 50.
            Assert.Equal(50, ClassQuestionReport.GetAvgCorrectRate("cq1", "ABD"));
            // The answers are marked in the background.
            Assert.True(SpinWait.SpinUntil(() => ClassQuestionReport.GetStudentAnswers(classQuestion.Id, "cq1").All(a => a.AnswerStatus != AnswerStatus.UNANSWER), 5000));
            var behavior = (ClassQuestionBehavior)ClassQuestionReport.GetReport(false, "http://question.png");
            var statistic = behavior.ClassroomQuestions.Single().StatisticData;
            Assert.Equal(new[] { 1, 1, 1 }, new[] { statistic.PerfectStudentCount, statistic.PartialStudentCount, statistic.FaultStudentCount });
            var chosen = statistic.OptionChosenStudents.ToDictionary(o => o.OptionName, o => o.Students.Select(s => s.Id).ToList());
            Assert.Equal(new[] { Zhang, Li }, chosen["A"]);
            Assert.Equal(new[] { Wang }, chosen["C"]);
            // Most right or partly right first, then by initial (Li before Zhang).
            Assert.Equal(new[] { Li, Zhang, Wang }, behavior.Students.Select(s => s.Id));
            Assert.Equal(ClassQuestionAnswerStatus.CORRECT, behavior.Students[0].AnswerState);

            // The next class question on the same question is marked without re-marking this one.
            var next = new ClassQuestion { Id = classQuestion.Id + "2", ClassId = 301, AnswerMethod = AnswerType.Class, Questions = classQuestion.Questions };
            TestingService.SetCacheClassQuestion(next);
            await process.PublishTestingAsync(new PublishTestingDto { TestingSource = TestingSource.ClassQuestion, Students = students });
            process.StudentSubmitAnswer(new SubmitClassQuestionAnswerDto { IsClassQuestion = true, QuestionId = "cq1", StudentId = Zhang, StudentAnswerText = "C" });
            // The teacher's answer is now "D", so Zhang's "C" on the new class question is wrong,
            // while his first answer stays right against "ABD".
            ClassQuestionReport.GetAvgCorrectRate("cq1", "D");
            Assert.True(SpinWait.SpinUntil(() => ClassQuestionReport.GetStudentAnswers(next.Id, "cq1").Single(a => a.StudentId == Zhang).AnswerStatus == AnswerStatus.FAULT, 5000));
            Assert.Equal(AnswerStatus.PERFECT, ClassQuestionReport.GetStudentAnswers(classQuestion.Id, "cq1").Single(a => a.StudentId == Zhang).AnswerStatus);
        }

        [Fact]
        public async Task AnOfflineStudentAddsNothingToAClassQuestionsRateAndIsSortedApartInTheOldVersionUpload()
        {
            students[2].Online = false;
            // The student list is cached again, so that the answer store sees Wang as offline.
            LocalCacheHelper.SetCache(CacheKey.StudentsCacheKey, students);
            var (process, classQuestion) = await PublishClassQuestion();
            process.StudentSubmitAnswer(new SubmitClassQuestionAnswerDto { IsClassQuestion = true, QuestionId = "cq1", StudentId = Zhang, StudentAnswerText = "ABD" });
            process.StudentSubmitTesting(classQuestion.Id, Zhang);
            process.StudentSubmitAnswer(new SubmitClassQuestionAnswerDto { IsClassQuestion = true, QuestionId = "cq1", StudentId = Wang, StudentAnswerText = "ABD" });
            // Wang's answer does not count, so (100 for Zhang + 0 for Li) / 2 = 50.
            Assert.Equal(50, ClassQuestionReport.GetAvgCorrectRate("cq1", "ABD"));
            Assert.True(SpinWait.SpinUntil(() => ClassQuestionReport.GetStudentAnswers(classQuestion.Id, "cq1").Single(a => a.StudentId == Zhang).AnswerStatus != AnswerStatus.UNANSWER, 5000));

            // With true, GetReport returns the upload list; with false, as in the previous test,
            // it returns a ClassQuestionBehavior.
            var upload = (List<UploadQuestionData>)ClassQuestionReport.GetReport(true, "http://question.png");
            var chosen = upload.Single().StatisticData.OptionChosenStudents.ToDictionary(o => o.OptionName, o => o.Students.Select(s => s.StudentId).ToList());
            Assert.Equal(new[] { Li }, chosen["未作答"]);
            // Li, online with no answer, and Wang, offline though an answer came in, land in
            // separate groups.
            Assert.Equal(new[] { Wang }, chosen["离线"]);
        }
    }
}
