/*
 * Builds the whole-paper report for a testing from the cached SimpleTesting and question list plus
 * every stored answer for it. Both caches must hold those types, or an empty PaperReport is
 * returned. Each cached question gets its report filled in place, and the counts and average are
 * worked out from the same answer list.
 */
using JalleRen.Core.Util;
using JalleRen.Core.Helpers;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Service.DAO;
using JalleRen.Testing.Service.QuestionService;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.Testing.Service.ReportService
{
    class PaperReportService
    {
        public static PaperReport GetPaperReport(string testingId)
        {
            PaperReport paperReport = new PaperReport();
            var testingObj = LocalCacheHelper.GetCache(CacheKey.TestingCacheKey);
            var questionsObj = LocalCacheHelper.GetCache(CacheKey.QuestionsCacheKey);
            if (testingObj is SimpleTesting testing && questionsObj is List<QuestionVo> questions)
            {
                paperReport.questions = questions;
                paperReport.testingId = testingId;
                paperReport.testingMode = testing.Model.ToString();
                var studentAnswers = StudentAnswerRepository.GetStudentAnswersByHomeworkId(testingId);
                // The paper-level option reports come from a handler built for SPEAKING_DIALOG,
                // without AI and with manual review, given null as its first argument.
                paperReport.optionReports = QuestionFactory
                    .BuildQuestion(QuestionTag.SPEAKING_DIALOG, false,
                        ReviewType.MANUAL)
                    .GetOptionReports(null, studentAnswers);
                // Each question fills in its own report from all student answers, using a handler
                // chosen by its tag, and AI grading comes from the testing mode.
                paperReport.questions.ForEach(q =>
                {
                    QuestionFactory
                        .BuildQuestion(q.questionTag,
                            testing.Model == TestingMode.AI,
                            ReviewType.MANUAL)
                        .SetQuestionReport(q, studentAnswers, testing.Model);
                });
                // These counts are of distinct students, not answer rows: a student with three
                // online answers counts once.
                paperReport.submitTestCount =
                    studentAnswers.Where(s => s.Online).GroupBy(s => s.StudentId).Count();
                paperReport.submitStudentCount =
                    studentAnswers.Where(s => s.IsSubmitted).GroupBy(s => s.StudentId)
                        .Count();
                // The total counts every student with any answer row, online or not. The average
                // below is taken over online answer rows instead, so a student with more rows
                // weighs more.
                paperReport.totalStudentCount =
                    studentAnswers.GroupBy(s => s.StudentId).Count();
                // With no online answers, as when a test has nobody online, the average is zero.
                paperReport.avgScore = studentAnswers.Where(s => s.Online).Select(s => s.Score).DefaultIfEmpty().Average().RoundToNegative(1);
            }

            return paperReport;
        }
    }
}
