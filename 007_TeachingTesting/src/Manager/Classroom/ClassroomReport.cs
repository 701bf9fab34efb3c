/*
 * Builds classroom testing reports from stored answers and statistics. It covers the combined,
 * paper and per-question reports, a class summary saved as JSON for mobile, vote results,
 * per-student reports, the answer list and a remote summary. Most static methods read the
 * testing's mode, question total and question list from CacheService instead of looking them up by
 * testingId, so the cache must hold the same testing the id names. The mode then picks the branch:
 * vote, paper, normal, AI word reading or speaking. Repositories (StudentAnswerRepository,
 * StudentAnswerStatisticRepository, KnowledgePointRepository) supply the raw figures, which the
 * helpers here average, round, shape into name/value pairs and back-fill when empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Teaching.Common.Utils;
using Teaching.Core.Helpers;
using Teaching.Core.Util;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Model.Testing.Report;
using Teaching.Repository.File;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
using Teaching.Testing.Manager.Factory;
using Teaching.Testing.Service;
using Teaching.Testing.Service.QuestionService;
using Teaching.Testing.Service.ReportService;

namespace Teaching.Testing.Manager.Classroom
{
    /// <summary>
    /// Instance members implement IReport by delegating to report services; the static members are
    /// used directly for mobile and remote reporting.
    /// </summary>
    public class ClassroomReport : IReport
    {
        /// <summary>
        /// 获取综合报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public ComplexReport GetComplexReport(string testingId)
        {
            return ComplexReportService.GetComplexReport(testingId);
        }

        /// <summary>
        /// 获取纸笔试卷报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public PaperReport GetPaperReport(string testingId)
        {
            return PaperReportService.GetPaperReport(testingId);
        }

        /// <summary>
        /// 获取单题报告
        /// </summary>
        /// <param name="questionId"></param>
        /// <param name="questionNo"></param>
        /// <returns></returns>
        public async Task<Model.Testing.QuestionVo> GetQuestionReportAsync(string questionId, int questionNo = 0)
        {
            // The factory is asked for the Classroom variant, so question reports come from
            // classroom data regardless of the caller.
            IQuestionReportService questionReport = QuestionReportServiceFactory.BuildQuestionReportService(TestingSource.Classroom);
            var einfo = await questionReport.GetQuestionReportAsync(questionId, questionNo);
            return einfo;
        }

        /// <summary>
        /// 存储移动端班级报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static async Task ReposityMobileClassReportDataAsync(string testingId)
        {
            // The report is built on the calling thread; only serialization and the file write run
            // on the thread pool.
            string filePath = JalleRenPath.GetTestingJsonPath(testingId, JalleRenPath.MobileClassReportJsonName);
            var report = GetClassDimensionReport(testingId);

            await Task.Run(() =>
            {
                // WriteAllText replaces any earlier report at this path, so each call leaves only
                // the latest snapshot.
                File.WriteAllText(filePath, JsonConvert.SerializeObject(report));
            });
        }

        /// <summary>
        /// 取班级各维度分析
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        private static ClassReport4Mobile GetClassDimensionReport(string testingId)
        {
            // The mode comes from the cached testing, not from testingId.
            SimpleTesting testing = CacheService.GetCacheTesting();
            var scoreDistributes = new List<ScoreDistribute>();
            // Only AI word reading and the speaking modes get a score distribution; any other mode
            // stores an empty list.
            if (testing.Model == TestingMode.AIWordReading)
                scoreDistributes = StudentAnswerRepository.GetClassAIScoreDistribution(testingId);
            else if (IsSpeakingTesting(testing.Model))
                scoreDistributes = StudentAnswerRepository.GetClassScoreDistribution(testingId);
            return new ClassReport4Mobile()
            {
                TestingId = testingId,
                ClassAvgDimension = GetClassAvgDimension(testingId, testing.QuestionTotal),
                ExcellentStudents = StudentAnswerRepository.GetExcellentStudents(testingId),
                ClassScoreDistribution = scoreDistributes
            };
        }

        /// <summary>
        /// These five modes count as speaking for the distribution choice in
        /// GetClassDimensionReport.
        /// </summary>
        private static bool IsSpeakingTesting(TestingMode mode)
        {
            return mode == TestingMode.ReadText
                || mode == TestingMode.ReadSentence
                || mode == TestingMode.PaperTest
                || mode == TestingMode.FollowRead
                || mode == TestingMode.Dubbing;
        }

        /// <summary>
        /// Returns one entry per dimension type, holding the class average per question, or an
        /// empty list when no student has received the testing.
        /// </summary>
        private static List<NameAndValue<string>> GetClassAvgDimension(string testingId, int questionTotal)
        {
            int receiveStudentCount = StudentAnswerRepository.GetReceiveStudentCount(testingId);
            var dims = new List<NameAndValue<string>>();
            // Checking the count first keeps the division below from dividing by zero students.
            if (receiveStudentCount > 0)
            {
                dims = StudentAnswerStatisticRepository.GetClassAvgDimensionData(testingId)
                .GroupBy(d => d.DimensionType).Select(g =>
                {
                    // Each row's score is divided by the question total, summed per dimension and
                    // divided by the student count. For example, two students and two questions
                    // with rows 80, 60, 70 and 90 give 40+30+35+45 = 150, then 150 / 2 = 75.
                    double avg = g.Sum(s => s.DimensionScore / questionTotal) / receiveStudentCount;
                    // The dimension enum name is lowercased to match the keys used by
                    // GetEvaluations and GetEmptyEvaluations.
                    return new NameAndValue<string>() { Name = g.Key.ToString().ToLower(), Value = avg.RoundToNegative(1).ToString() };
                }).ToList();
            }

            return dims;
        }

        /// <summary>
        /// 生成最新报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static async Task<LatestTestingReport> GenerateLatestReportAsync(string testingId, string version)
        {
            SimpleTesting testing = CacheService.GetCacheTesting();

            // The version is passed to the report so callers can tell which generation they hold.
            LatestTestingReport report = new LatestTestingReport(version);

            // Vote testings get a report carrying only the version, with no testing or question
            // data.
            if (testing.Model == TestingMode.Vote)
            {
                return report;
            }

            report.TestingReport = ComplexReportService.GetComplexReport(testingId);
            // Paper tests carry a paper report in place of per-question reports.
            if (testing.Model == TestingMode.PaperTest)
            {
                PaperReport paperReport = PaperReportService.GetPaperReport(testingId);
                report.PaperReport = paperReport;
            }
            else
            {
                report.QuestionReports = await GetSimpleQuestionsAsync().ConfigureAwait(false);
            }
            return report;
        }

        /// <summary>
        /// Builds one question report per cached question, all started before any is awaited.
        /// </summary>
        private static async Task<List<QuestionVo>> GetSimpleQuestionsAsync()
        {
            List<QuestionVo> questionReports = new List<QuestionVo>();

            //老师端生成报告
            var questions = CacheService.GetCacheQuestions();

            // A separate service is built for each question; ToList starts every request at once.
            var tasks = questions.Select(q => QuestionReportServiceFactory.BuildQuestionReportService(TestingSource.Classroom).GetQuestionReportAsync(q.questionId, q.questionNo)).ToList();
            // WhenAll returns results in the order of the cached questions, so report order
            // follows question order.
            var questioninfos = await Task.WhenAll(tasks);
            questionReports.AddRange(questioninfos);
            return questionReports;
        }

        /// <summary>
        /// 获取投票报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static StudentReport4Mobile GetVoteReport(string testingId)
        {
            // The empty report is returned unchanged when there are no answers or no students.
            StudentReport4Mobile studentResult = new StudentReport4Mobile(testingId);
            //老师端数据
            var studentAnswers = StudentAnswerRepository.GetStudentAnswersByHomeworkId(testingId)?.Where(s => s.Online)?.ToList();
            if (studentAnswers == null)
                return studentResult;

            List<OptionReport> reports = new List<OptionReport>();
            // The sum of CorrectItem over online answers is the denominator for every option's
            // rate except the one named "未作答".
            int totalVotes = studentAnswers.Sum(s => s.CorrectItem);
            // Each student is counted once however many answer rows they have; this count is the
            // denominator for the "未作答" option.
            int total = studentAnswers.Select(s => s.StudentId).Distinct().Count();
            if (total == 0)
                return studentResult;

            // Option names come from the first cached question only, since a vote testing is read
            // as a single question.
            QuestionVo questionVo = CacheService.GetCacheQuestions().FirstOrDefault();
            var optionNames = QuestionFactory.BuildQuestion(QuestionTag.Vote, false, ReviewType.Auto).GetOptionNames(questionVo.options);
            optionNames.ForEach(o =>
            {
                var report = new OptionReport();
                report.optionName = o;
                var list = QuestionFactory.BuildQuestion(QuestionTag.Vote, false, ReviewType.Auto).GetOptionStudents(studentAnswers, o);
                report.studentCount = list.Count;
                // Both operands are ints, so the percentage is truncated before rounding: 3 of 8
                // votes gives 300 / 8 = 37. No votes at all gives 0.
                report.rate = MathUtil.RoundToNegative(totalVotes == 0 ? 0 : (list.Count * 100 / totalVotes), 1);
                reports.Add(report);
            });

            // First throws InvalidOperationException if no option is named "未作答", so the option
            // list must contain it.
            var r = reports.First(o => o.optionName == "未作答");
            // For this option, the share is taken over distinct students instead of votes: 2 of 5
            // students gives 200 / 5 = 40.
            r.rate = MathUtil.RoundToNegative(r.studentCount * 100 / total, 1);

            studentResult.OptionReports = reports;
            return studentResult;
        }

        /// <summary>
        /// 获取个人报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public static StudentReport4Mobile GetStudentReport(string testingId, string studentId)
        {
            StudentReport4Mobile studentResult = new StudentReport4Mobile(testingId);
            SimpleTesting testing = CacheService.GetCacheTesting();

            // Normal mode gets rate, level and knowledge-point results; every other mode, vote
            // included, goes to the speaking report.
            if (testing.Model == TestingMode.Normal)
            {
                return GetDefaultReport(testingId, studentId, studentResult);
            }
            return GetSpeakingReport(testingId, studentId, testing.QuestionTotal, studentResult);
        }

        private static StudentReport4Mobile GetDefaultReport(string testingId, string studentId, StudentReport4Mobile studentResult)
        {
            // The student's and the class's average rate and level are paired into one
            // AggregationResult for comparison.
            var (sRate, sLevel) = StudentAnswerRepository.GetStudentAvgRate(testingId, studentId);
            var (cRate, cLevel) = StudentAnswerRepository.GetClassAvgRate(testingId);
            AggregationResult aggregationResult = new AggregationResult(sLevel, sRate, cLevel, cRate);

            List<object> levelResults = KnowledgePointRepository.GetStudentKnowledgeLevel(testingId, studentId);

            var studentAnswers = StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId);
            studentAnswers.ForEach(sa =>
            {
                StudentQuestionReport qr = new StudentQuestionReport();
                qr.QuestionId = sa.QuestionId;
                // int.Parse throws if a stored QuestionNo is empty or not numeric.
                qr.QuestionNo = int.Parse(sa.QuestionNo);
                // See GetStudentAnswersText for how missing answers are filled.
                qr.Answers = GetStudentAnswersText(sa.StandardAnswerText, sa.StudentAnswerText);
                studentResult.StudentQuestionReports.Add(qr);
            });

            studentResult.AggregationResult = aggregationResult;
            studentResult.LevelResults = levelResults;
            return studentResult;
        }

        /// <summary>
        /// Compares the student's average time and score with the class's, and attaches the
        /// student's per-dimension figures.
        /// </summary>
        private static StudentReport4Mobile GetSpeakingReport(string testingId, string studentId, int questionTotal, StudentReport4Mobile studentResult)
        {
            int sTime = StudentAnswerRepository.GetStudentAvgSpendTime(testingId, studentId);
            double sScore = GetStudentSpeakingAvgScore(testingId, studentId);

            int cTime = StudentAnswerRepository.GetClassAvgSpendTime(testingId);
            double cScore = StudentAnswerRepository.GetClassSpeakingAvgScore(testingId);

            List<NameAndValue<string>> avgSums = StudentAnswerStatisticRepository.GetStudentDimensionData(testingId, studentId, questionTotal);
            // Scores are passed as strings and times as ints, matching this AggregationResult
            // constructor's parameter order.
            AggregationResult aggregationResult = new AggregationResult(sScore.ToString(), sTime, cScore.ToString(), cTime);

            studentResult.AggregationResult = aggregationResult;
            studentResult.Evaluations = avgSums;

            return studentResult;
        }

        /// <summary>
        /// Averages the Score of every stored answer for this student and rounds it with
        /// RoundToNegative(1).
        /// </summary>
        private static double GetStudentSpeakingAvgScore(string homeworkId, string studentId)
        {
            // A student with no answers averages 0.
            return StudentAnswerRepository.GetStudentAnswersByStuId(homeworkId, studentId).Select(l => l.Score).DefaultIfEmpty().Average().RoundToNegative(1);
        }

        /// <summary>
        /// 获取学生单题作答
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public static SmartAnswer GetStudentAnswers(string testingId, string studentId)
        {
            // Builds the answer sheet for one student, with each answer's status, counts, score,
            // dimensions and timing.
            SimpleTesting simpleTesting = CacheService.GetCacheTesting();
            SmartAnswer sr = new SmartAnswer();
            List<Answer> answers = new List<Answer>();
            // online and the two timestamps are overwritten for each answer, so they end up
            // holding the last answer's values, or their defaults when there are none.
            bool online = false;
            long start = 0, end = 0;

            // fullScore is looked up once for AI word reading and is 0 in every other mode.
            int fullScore = simpleTesting.Model == TestingMode.AIWordReading ? StudentAnswerRepository.GetAIQuestionFullScore(testingId) : 0;

            var studentAnswers = StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId);
            studentAnswers.ForEach(sa =>
            {
                online = sa.Online;
                var answer = new Answer();
                answer.questionId = sa.QuestionId;
                answer.questionNo = sa.QuestionNo.ToInt();
                answer.answers = GetStudentAnswersText(sa.StandardAnswerText, sa.StudentAnswerText);
                answer.answerStatus = sa.AnswerStatus.ToString();
                answer.questionType = (sa.Objective ? QuestionCategory.Objective : QuestionCategory.Subjective).ToString();
                answer.correctItem = sa.CorrectItem;
                answer.totalItem = sa.TotalItem;
                answer.questionTag = sa.QuestionTag.ToString();
                answer.score = sa.Score;

                // The generated id is the key under which this answer's dimension statistics are
                // stored.
                string id = TestingService.GenerateStudentAnswerId(testingId, sa.QuestionId, sa.QuestionNo, studentId);

                answer.evaluations = GetEvaluations(id, simpleTesting.Model);
                if (simpleTesting.Model == TestingMode.AIWordReading)
                {
                    // AI word reading also reports the word count as an extra evaluation entry.
                    answer.evaluations.Add(new NameAndValue<string>("wordNum", sa.WordNum.ToString()));
                }

                answer.fullScore = fullScore;
                answer.storageId = sa.StorageId;
                // A missing start or submit time falls back to the current time, so an unsubmitted
                // answer reads as ending now.
                start = TimeUtil.TranslateDateTimeToMillseconds(string.IsNullOrWhiteSpace(sa.StartTime?.ToString()) ? DateTime.Now.ToString() : sa.StartTime.ToString());
                end = TimeUtil.TranslateDateTimeToMillseconds(string.IsNullOrWhiteSpace(sa.SubmitTime?.ToString()) ? DateTime.Now.ToString() : sa.SubmitTime.ToString());
                answers.Add(answer);
            });
            sr.homeworkId = testingId;
            sr.answers = answers;
            sr.online = online;
            sr.startTimestamp = start;
            sr.submitTimestamp = end;
            // submit is set to true whether or not any answer was found.
            sr.submit = true;

            return sr;
        }

        /// <summary>
        /// Student answers take precedence. Without them, the standard answer's shape is kept with
        /// each value blanked and marked Wrong. If neither exists, the result is a single blank
        /// Wrong entry named "1", so callers always get at least one entry.
        /// </summary>
        private static List<StandardAnswer> GetStudentAnswersText(string standardAnswer, string studentAnswer)
        {
            if (!string.IsNullOrWhiteSpace(studentAnswer))
                return JsonConvert.DeserializeObject<List<StandardAnswer>>(studentAnswer);
            if (string.IsNullOrWhiteSpace(standardAnswer))
                return new List<StandardAnswer>() { new StandardAnswer() { name = "1", value = "", status = AnswerStatus.Wrong } };
            var answers = JsonConvert.DeserializeObject<List<StandardAnswer>>(standardAnswer);
            if (answers == null || answers.Count == 0)
                return new List<StandardAnswer>() { new StandardAnswer() { name = "1", value = "", status = AnswerStatus.Wrong } };
            // Values are cleared so the correct answers are not exposed for questions the student
            // left blank.
            answers.ForEach((s) => { s.value = ""; s.status = AnswerStatus.Wrong; });
            return answers;
        }

        /// <summary>
        /// Returns the stored dimension scores for one answer id, with lowercased names, or a
        /// zero-filled set from GetEmptyEvaluations when none are stored.
        /// </summary>
        private static List<NameAndValue<string>> GetEvaluations(string sid, TestingMode testingMode)
        {
            List<TestingDimension> evaluations = StudentAnswerStatisticRepository.GetTestingDimensions(sid);
            if (evaluations.Count == 0)
            {
                return GetEmptyEvaluations(testingMode);
            }
            return evaluations.Select(d => new NameAndValue<string>(d.DimensionType.ToString().ToLower(), d.DimensionScore.ToString())).ToList();
        }

        private static List<NameAndValue<string>> GetEmptyEvaluations(TestingMode testingMode)
        {
            List<NameAndValue<string>> list = new List<NameAndValue<string>>();
            // Speaking modes get zero entries for the dimension types whose underlying values are
            // 10 through 13; AI word reading gets 20 through 23; any other mode gets an empty
            // list.
            if (testingMode == TestingMode.ReadSentence || testingMode == TestingMode.ReadText || testingMode == TestingMode.Dubbing || testingMode == TestingMode.FollowRead)
            {
                for (int i = 10; i < 14; i++)
                {
                    // Enum.GetName returns null for an undefined value, and ToLower would then
                    // throw, so every value in the range must be defined.
                    string name = Enum.GetName(typeof(TestingDimensionType), i).ToLower();
                    list.Add(new NameAndValue<string>(name, "0"));
                }
                return list;
            }
            if (testingMode == TestingMode.AIWordReading)
            {
                for (int i = 20; i < 24; i++)
                {
                    string name = Enum.GetName(typeof(TestingDimensionType), i).ToLower();
                    list.Add(new NameAndValue<string>(name, "0"));
                }
                return list;
            }
            return list;
        }

        /// <summary>
        /// 远程获取测试卷报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static TestingReport4Remote GetTestingReport4Mobile(string testingId)
        {
            SimpleTesting testing = CacheService.GetCacheTesting();
            TestingReport4Remote remoteResult = new TestingReport4Remote();

            List<KnowledgePointStatistics4Remote> kStatictic = KnowledgePointRepository.GetAllStudentKnowledgeLevels(testingId);
            List<BaseReport4Remote> baseReport = StudentAnswerRepository.GetBaseReports(testingId);

            // ToInt converts the string id to the numeric form the remote report expects.
            remoteResult.testingId = testingId.ToInt();
            remoteResult.classId = testing.ClassId;
            remoteResult.gradeId = testing.GradeId;
            remoteResult.subjectId = testing.SubjectId;
            remoteResult.knowledgePointStatistics = kStatictic;
            remoteResult.questionReport = baseReport;
            // Both class totals are taken from the first question report, or are 0 when there are
            // none.
            remoteResult.classReport = new BaseReport4Remote()
            {
                submitCount = baseReport.Count > 0 ? baseReport[0].markedCount : 0,
                markedCount = baseReport.Count > 0 ? baseReport[0].markedCount : 0
            };
            return remoteResult;
        }

        /// <summary>
        /// 获取单题学生作答内容
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="questionId"></param>
        /// <param name="questionNo"></param>
        /// <returns></returns>
        public static async Task<List<StudentAnswer>> GetQuestionStudentAnswersAsync(string testingId, string questionId, string questionNo)
        {
            // The blocking repository query runs on the thread pool so the caller can await it.
            return await Task.Run(() =>
            {
                return StudentAnswerRepository.GetQuestionStudentAnswers(testingId, questionId, questionNo);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// 获取学生单题回答
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public static List<StudentAnswer> GetStudentAnswersByStudentId(string testingId, string studentId)
        {
            return StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId);
        }
    }
}
