/*
 * Builds classroom test reports from the cached testing and from the answer, statistic and
 * knowledge point repositories. Its outputs are class dimension averages and score distributions
 * for mobile, vote tallies, per-student answer and speaking reports, and a combined latest report.
 * The mode of the testing read through CacheService decides which repositories are queried and
 * which fields are filled, so every static method that reads it assumes the cache holds the
 * testing for the testingId it receives. GetStudentAnswersText turns stored answer JSON into one
 * entry per blank. GetEvaluations falls back to zero-filled dimensions chosen by mode. The
 * instance methods satisfy IReport by delegating to the report services.
 */
using JalleRen.Core;
using JalleRen.Core.Helpers;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository.File;
using JalleRen.Service.DAO;
using JalleRen.Service.Manager;
using JalleRen.Testing.Manager.Factory;
using JalleRen.Testing.Service;
using JalleRen.Testing.Service.QuestionService;
using JalleRen.Testing.Service.ReportService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalleRen.Testing.Manager.Classroom
{
    public class ClassroomReport : IReport
    {
        public ComplexReport GetComplexReport(String testingId)
        {
            return ComplexReportService.GetComplexReport(testingId);
        }

        public PaperReport GetPaperReport(String testingId)
        {
            return PaperReportService.GetPaperReport(testingId);
        }

        public QuestionVo GetQuestionReport(String questionId, int questionNo = 0)
        {
            // A question report service is built for the Classroom source on every call;
            // GetSimpleQuestions builds one the same way for each cached question.
            return QuestionReportServiceFactory.BuildQuestionReportService(TestingSource.Classroom).GetQuestionReport(questionId, questionNo);
        }

        /// <summary>
        /// 将班级的移动端测验报告数据
        /// </summary>
        /// <param name="testingId"></param>
        public static void ReposityMobileClassReportData(String testingId)
        {
            // The JSON goes to the testing's folder under the mobile class report name, and
            // File.WriteAllText replaces any earlier file, so running this again refreshes the
            // report.
            string resultFile =  JalleRenPath.GetTestingJsonPath(testingId, JalleRenPath.MobileClassReportJsonName);
            ClassReport4Mobile classReport = GetClassDimensionReport(testingId);
            File.WriteAllText(resultFile, JsonConvert.SerializeObject(classReport));
        }

        private static ClassReport4Mobile GetClassDimensionReport(String testingId)
        {
            // The mode is read from the cached testing rather than looked up by testingId, so the
            // cache must already hold this testing.
            SimpleTesting testing = CacheService.GetCacheTesting();
            var scoreDistribute = new List<ScoreDistribute>();
            // Only AI and the speaking modes get a score distribution. Other modes
            // serialize an empty list, never null.
            if (testing.Model == TestingMode.AI)
            {
                // AI and speaking distributions come from two separate repository queries.
                scoreDistribute = StudentAnswerRepository.GetClassAIScoreDistribution(testingId);
            }
            else if (IsSpeakingTesting(testing.Model))
            {
                scoreDistribute = StudentAnswerRepository.GetClassScoreDistribution(testingId);
            }

            return new ClassReport4Mobile
            {
                TestingId = testingId,
                ClassAvgDimension = GetClassAvgDimension(testingId, testing.QuestionTotal),
                ExcellentStudents = StudentAnswerRepository.GetExcellentStudents(testingId),
                ClassScoreDistribution = scoreDistribute
            };
        }

        /// <summary>
        /// DIALOG counts as speaking here, so it gets a class score distribution, but
        /// GetEmptyEvaluations gives it no zero-filled dimensions.
        /// </summary>
        private static bool IsSpeakingTesting(TestingMode mode)
        {
            return mode == TestingMode.FOLLOW
                || mode == TestingMode.WORD
                || mode == TestingMode.CLASS_DIALOG
                || mode == TestingMode.CLASS_PASSAGES
                || mode == TestingMode.DIALOG;
        }

        private static List<NameAndValue<String>> GetClassAvgDimension(string testingId, int questionTotal)
        {
            int receiveStudentCount = StudentAnswerRepository.GetReceiveStudentCount(testingId);
            List<NameAndValue<string>> avgDimensionResult = new List<NameAndValue<string>>();
            // With no receiving students the division below would be by zero, so an empty list is
            // returned instead.
            if (receiveStudentCount > 0)
            {
                // Rows are grouped per dimension. Each score is divided by the question total, the
                // results are summed and then divided by the student count. For example, rows 80,
                // 60, 90 and 70 with 2 questions and 2 students give (40 + 30 + 45 + 35) / 2 = 75,
                // which RoundToNegative then handles with 1. Names are the lower-case enum names.
                avgDimensionResult = StudentAnswerStatisticRepository.GetClassAvgDimensionData(testingId)
                    .GroupBy(d => d.DimensionType)
                    .Select(g => new NameAndValue<string>
                    {
                        Name = g.Key.ToString().ToLower(),
                        Value = MathUtil.RoundToNegative(g.Sum(s => s.DimensionScore / questionTotal) / receiveStudentCount, 1).ToString()
                    }).ToList();
            }

            return avgDimensionResult;
        }

        public static LatestTestingReport GenerateLatestReport(string testingId, string version)
        {
            var testing = CacheService.GetCacheTesting();
            var latestTestingReport = new LatestTestingReport(version);
            // A vote testing gets a report carrying only the version; the complex, paper and
            // question reports stay unset.
            if (testing.Model == TestingMode.VOTE)
            {
                return latestTestingReport;
            }

            // Every mode except VOTE gets the complex report.
            latestTestingReport.TestingReport = ComplexReportService.GetComplexReport(testingId);

            // DIALOG reports use the paper report. Every other mode lists each cached
            // question's report instead.
            if (testing.Model == TestingMode.DIALOG)
            {
                var paperReport = PaperReportService.GetPaperReport(testingId);
                latestTestingReport.PaperReport = paperReport;
            }
            else
            {
                latestTestingReport.QuestionReports = GetSimpleQuestions();
            }

            return latestTestingReport;
        }

        private static List<QuestionVo> GetSimpleQuestions()
        {
            var questionReports = new List<QuestionVo>();
            // Reports follow the order of the cached question list, one report per entry.
            CacheService.GetCacheQuestions().ForEach(q =>
            {
                QuestionVo question = QuestionReportServiceFactory.BuildQuestionReportService(TestingSource.Classroom).GetQuestionReport(q.questionId, q.questionNo);
                questionReports.Add(question);
            });

            return questionReports;
        }

        public static StudentReport4Mobile GetVoteReport(string testingId)
        {
            var studentReport = new StudentReport4Mobile(testingId);
            // Only online answers are counted. The null check below catches only a null list from
            // the repository, because Where and ToList never return null.
            var studentAnswers = StudentAnswerRepository.GetStudentAnswersByHomeworkId(testingId)?.Where(s=> s.Online)?.ToList();
            if (studentAnswers == null)
            {
                return studentReport;
            }

            var optionReports = new List<OptionReport>();
            // totalVotes adds up CorrectItem over the online answers and is the denominator for
            // each option's rate. studentCount counts each student once, even when a student has
            // several answer rows.
            var totalVotes = studentAnswers.Sum(s => s.CorrectItem);
            var studentCount = studentAnswers.Select(s => s.StudentId).Distinct().Count();
            // With no online students the report is returned without option reports.
            if (studentCount == 0)
            {
                return studentReport;
            }

            // Option names come from the first cached question only.
            var question = CacheService.GetCacheQuestions().FirstOrDefault();
            QuestionFactory.BuildQuestion(QuestionTag.CHOICE, false, ReviewType.QUESTION_REVIEW)
                .GetOptionNames(question.options).ForEach(o =>
               {
                   var optionReport = new OptionReport();
                   optionReport.optionName = o;
                   // A fresh choice question handler collects the students who picked this option.
                   // The rate is their count as a percentage of totalVotes, or 0 when no votes
                   // were cast.
                   var optionStudents = QuestionFactory.BuildQuestion(QuestionTag.CHOICE, false, ReviewType.QUESTION_REVIEW).GetOptionStudents(studentAnswers, o);
                   optionReport.studentCount = optionStudents.Count;
                   optionReport.rate = MathUtil.RoundToNegative(totalVotes == 0 ? 0 : optionStudents.Count * 100 / totalVotes, 1);
                   optionReports.Add(optionReport);
               });

            // The "未作答" option's rate is recomputed against distinct online students rather than
            // votes; for example, 5 such students among 40 give 5 * 100 / 40. First throws if no
            // option carries this name.
            var notAnswer = optionReports.First(r => r.optionName == "未作答");
            notAnswer.rate = MathUtil.RoundToNegative(notAnswer.studentCount * 100 / studentCount, 1);

            studentReport.OptionReports = optionReports;
            return studentReport;
        }

        public static StudentReport4Mobile GetStudentReport(String testingId, String studentId)
        {
            var studentResult = new StudentReport4Mobile(testingId);
            var testing = CacheService.GetCacheTesting();
            // Only DEFAULT mode gets the per-question answer report. Every other mode is treated as
            // speaking and gets scores, spend time and dimension evaluations.
            if (testing.Model == TestingMode.DEFAULT)
            {
                return GetDefaultReport(testingId, studentId, studentResult);

            }
            else
            {
                return GetSpeakingReport(testingId, studentId, testing.QuestionTotal, studentResult);
            }
        }

        static StudentReport4Mobile GetDefaultReport(string testingId, string studentId, StudentReport4Mobile studentResult)
        {
            (int studentAvgRateValue, string studentAvgRateName) = StudentAnswerRepository.GetStudentAvgRate(testingId, studentId);
            (int classAvgRateValue, string classAvgRateName) = StudentAnswerRepository.GetClassAvgRate(testingId);
            // Student and class averages are packed into one AggregationResult as two name and
            // value pairs.
            var rateAggregation = new AggregationResult(studentAvgRateName, studentAvgRateValue, classAvgRateName, classAvgRateValue);

            var levelResults = KnowledgePointRepository.GetStudentKnowledgeLevel(testingId, studentId);
            StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId).ForEach(sa =>
            {
                var questionReport = new StudentQuestionReport();
                questionReport.QuestionId = sa.QuestionId;
                // int.Parse throws on a question number that is not numeric.
                questionReport.QuestionNo = int.Parse(sa.QuestionNo);
                questionReport.Answers = GetStudentAnswersText(sa.StandardAnswerText, sa.StudentAnswerText);
                studentResult.StudentQuestionReports.Add(questionReport);
            });

            studentResult.AggregationResult = rateAggregation;
            studentResult.LevelResults = levelResults;
            return studentResult;
        }

        static StudentReport4Mobile GetSpeakingReport(string testingId, string studentId, int questionTotal, StudentReport4Mobile studentResult)
        {
            // The student's average score is computed locally from the student's answer list,
            // while the class average score, both spend times and the dimension data come from the
            // repositories.
            int studentAvgSpendTime = StudentAnswerRepository.GetStudentAvgSpendTime(testingId, studentId);
            double studentAvgScore = GetStudentSpeakingAvgScore(testingId, studentId);
            int classAvgSpendTime = StudentAnswerRepository.GetClassAvgSpendTime(testingId);
            double classAvgScore = StudentAnswerRepository.GetClassSpeakingAvgScore(testingId);
            List<NameAndValue<string>> evaluations = StudentAnswerStatisticRepository.GetStudentDimensionData(testingId, studentId, questionTotal);
            // In this report the average scores fill the name slots of AggregationResult and the
            // average spend times fill the value slots.
            studentResult.AggregationResult = new AggregationResult(studentAvgScore.ToString(), studentAvgSpendTime, classAvgScore.ToString(), classAvgSpendTime);
            studentResult.Evaluations = evaluations;
            return studentResult;
        }

        static double GetStudentSpeakingAvgScore(string homeworkId, string studentId)
        {
            // A student with no answers gets 0.
            return MathUtil.RoundToNegative(StudentAnswerRepository.GetStudentAnswersByStuId(homeworkId, studentId).Select(l => l.Score).DefaultIfEmpty().Average(), 1);
        }

        public static SmartAnswer GetStudentAnswers(string testingId, string studentId)
        {
            var simpleTesting = CacheService.GetCacheTesting();
            var smartAnswer = new SmartAnswer();
            var answers = new List<JalleRen.Model.Testing.Report.Answer>();
            // online, start and end are overwritten for every answer, so the result carries the
            // values of the last answer. With no answers they stay false and 0.
            bool online = false;
            long start = 0L;
            long end = 0L;
            // The full score is looked up once per test, and only in AI mode. Every
            // other mode reports 0.
            int fullScore = simpleTesting.Model == TestingMode.AI ? StudentAnswerRepository.GetAIQuestionFullScore(testingId) : 0;
            StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId).ForEach(sa =>
            {
                online = sa.Online;
                var answer = new JalleRen.Model.Testing.Report.Answer();
                answer.questionId = sa.QuestionId;
                answer.questionNo = sa.QuestionNo.ToInt();
                answer.answers = GetStudentAnswersText(sa.StandardAnswerText, sa.StudentAnswerText);
                answer.answerStatus = sa.AnswerStatus.ToString();
                var questionType = sa.Objective ? QuestionCategory.OBJECTIVE : QuestionCategory.SUBJECTIVE;
                answer.questionType = questionType.ToString();
                answer.correctItem = sa.CorrectItem;
                answer.totalItem = sa.TotalItem;
                answer.questionTag = sa.QuestionTag.ToString();
                answer.score = sa.Score;
                // The generated id keys the per-answer dimension statistics that GetEvaluations
                // reads.
                var studentAnswerId = TestingService.GenerateStudentAnswerId(testingId, sa.QuestionId, sa.QuestionNo, studentId);
                answer.evaluations = GetEvaluations(studentAnswerId, simpleTesting.Model);
                if (simpleTesting.Model == TestingMode.AI)
                {
                    // GetEvaluations returns a newly built list on each of its paths, so adding
                    // the word count changes no shared list.
                    answer.evaluations.Add(new NameAndValue<string>("wordNum", sa.WordNum.ToString()));
                }
                answer.fullScore = fullScore;
                answer.storageId = sa.StorageId;
                // A missing start or submit time is replaced by the current time, formatted as a
                // string and converted back to milliseconds.
                start = TimeUtil.TranslateDateTimeToMillseconds((string.IsNullOrWhiteSpace(sa.StartTime?.ToString()) ? DateTime.Now.ToString() : sa.StartTime.ToString()));
                end = TimeUtil.TranslateDateTimeToMillseconds((string.IsNullOrWhiteSpace(sa.SubmitTime?.ToString()) ? DateTime.Now.ToString() : sa.SubmitTime.ToString()));
                answers.Add(answer);
            });

            smartAnswer.homeworkId = testingId;
            smartAnswer.answers = answers;
            smartAnswer.online = online;
            smartAnswer.startTimestamp = start;
            smartAnswer.submitTimestamp = end;
            // submit is set to true even when the student has no answers.
            smartAnswer.submit = true;
            return smartAnswer;
        }

        static List<StandardAnswer> GetStudentAnswersText(string standardAnswer, string studentAnswer)
        {
            // A non-blank student answer is returned as stored. Otherwise the standard answer's
            // slots are reused with blank values marked UNANSWER, so the client still sees one
            // entry per blank. With no usable standard answer, a single slot named "1" is
            // returned.
            if (!String.IsNullOrWhiteSpace(studentAnswer))
            {
                // The stored student JSON is returned as it is, without being merged with the
                // standard answer.
                return JsonConvert.DeserializeObject<List<StandardAnswer>>(studentAnswer);
            }

            if (String.IsNullOrWhiteSpace(standardAnswer))
            {
                return new List<StandardAnswer> { new StandardAnswer { name = "1", value = "", status = AnswerStatus.UNANSWER } };
            }

            List<StandardAnswer> standardAnswerText = JsonConvert.DeserializeObject<List<StandardAnswer>>(standardAnswer);
            if (standardAnswerText == null || standardAnswerText.Count == 0)
            {
                return new List<StandardAnswer> { new StandardAnswer { name = "1", value = "", status = AnswerStatus.UNANSWER } };
            }

            // Only value and status are cleared, so each slot keeps its name and any other fields
            // from the standard answer.
            standardAnswerText.ForEach(s =>
            {
                s.value = "";
                s.status = AnswerStatus.UNANSWER;
            });

            return standardAnswerText;
        }

        static List<NameAndValue<string>> GetEvaluations(string sid, TestingMode testingMode)
        {
            List<TestingDimension> dimensions = StudentAnswerStatisticRepository.GetTestingDimensions(sid);
            // With no stored statistics the mode decides between zero-filled dimensions and an
            // empty list.
            if (dimensions.Count == 0)
            {
                return GetEmptyEvaluations(testingMode);
            }
            // Names are the lower-case dimension enum names, the same form GetEmptyEvaluations
            // produces, and scores are kept as strings.
            return dimensions.Select(d =>
            {
                return new NameAndValue<string>(d.DimensionType.ToString().ToLower(), d.DimensionScore.ToString());
            }).ToList();
        }

        static List<NameAndValue<string>> GetEmptyEvaluations(TestingMode testingMode)
        {
            var list = new List<NameAndValue<string>>();
            if (testingMode == TestingMode.FOLLOW || testingMode == TestingMode.WORD
                || testingMode == TestingMode.CLASS_PASSAGES || testingMode == TestingMode.CLASS_DIALOG)
            {
                // Enum values 10 to 13 of TestingDimensionType are the zero-filled dimensions for
                // the reading and recitation modes, and 20 to 23 are those for AI.
                // Enum.GetName returns null for a missing value, and ToLower would then throw.
                for (int i = 10; i < 14; i++)
                {
                    var name = Enum.GetName(typeof(TestingDimensionType), i).ToLower();
                    list.Add(new NameAndValue<string>(name, "0"));
                }

                return list;
            }

            if (testingMode == TestingMode.AI)
            {
                for (int i = 20; i < 24; i++)
                {
                    var name = Enum.GetName(typeof(TestingDimensionType), i).ToLower();
                    list.Add(new NameAndValue<string>(name, "0"));
                }

                return list;
            }

            // Any other mode, DIALOG included, gets an empty evaluation list.
            return list;
        }

        public static TestingReport4Remote GetTestingReport4Mobile(string testingId)
        {
            SimpleTesting simpleTesting = CacheService.GetCacheTesting();
            var testingReport = new TestingReport4Remote();

            var knowledgeLevels = KnowledgePointRepository.GetAllStudentKnowledgeLevels(testingId);
            // One base report per question is returned; the class summary below reads its counts
            // from the first of them.
            var questionReports = StudentAnswerRepository.GetBaseReports(testingId);
            testingReport.testingId = testingId.ToInt();
            testingReport.classId = simpleTesting.ClassId;
            testingReport.gradeId = simpleTesting.GradeId;
            testingReport.subjectId = simpleTesting.SubjectId;
            testingReport.knowledgePointStatistics = knowledgeLevels;
            testingReport.questionReport = questionReports;
            // Both counts take the first question report's markedCount and fall back to 0 when
            // there are no question reports.
            testingReport.classReport = new BaseReport4Remote
            {
                submitCount = questionReports.Count > 0 ? questionReports[0].markedCount : 0,
                markedCount = questionReports.Count > 0 ? questionReports[0].markedCount : 0,
            };

            return testingReport;
        }

        public static List<StudentAnswer> GetQuestionStudentAnswers(string testingId, string questionId, string questionNo)
        {
            // The repository's list is returned unchanged, and the same holds for
            // GetStudentAnswersByStudentId.
            return StudentAnswerRepository.GetQuestionStudentAnswers(testingId, questionId, questionNo);
        }

        public static List<StudentAnswer> GetStudentAnswersByStudentId(string testingId, string studentId)
        {
            return StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId);
        }
    }
}
