/*
 * Assembles the paper-level report for a testing: the cached testing and questions give the
 * structure, the stored student answers give the figures, and each question's handler from
 * QuestionFactory fills in its own per-question report. An empty PaperReport comes back if either
 * cache entry is missing.
 */
using Teaching.Common.Utils;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Model.Testing.Report;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Service.DAO;
using Teaching.Testing.Service.QuestionService;
using System.Collections.Generic;
using System.Linq;

namespace Teaching.Testing.Service.ReportService
{
    internal class PaperReportService
    {
        public static PaperReport GetPaperReport(string testingId)
        {
            PaperReport paperReport = new PaperReport();
            var testing = LocalCacheHelper.GetCache(CacheKey.TestingCacheKey) as SimpleTesting;
            var questions = LocalCacheHelper.GetCache(CacheKey.QuestionsCacheKey) as List<QuestionVo>;
            if (testing == null || questions == null) return paperReport;
            paperReport.questions = questions;
            paperReport.testingId = testingId;
            paperReport.testingMode = testing.Model.ToString();
            var studentAnswers = StudentAnswerRepository.GetStudentAnswersByHomeworkId(testingId);
            paperReport.optionReports = QuestionFactory.BuildQuestion(QuestionTag.PhraseSpecial, false, ReviewType.ForTeacher).GetOptionReports(null, studentAnswers);
            // Each question goes to the handler for its tag, with the second argument true only in
            // GoByClass mode, and SetQuestionReport writes its figures onto the question object
            // itself.
            paperReport.questions.ForEach(q => QuestionFactory.BuildQuestion(q.questionTag, testing.Model == TestingMode.GoByClass, ReviewType.ForTeacher).SetQuestionReport(q, studentAnswers, testing.Model));
            // These are counts of distinct students, not answer rows: a student with five online
            // answers adds one to submitTestCount.
            paperReport.submitTestCount = studentAnswers.Where(s => s.Online).GroupBy(s => s.StudentId).Count();
            paperReport.submitStudentCount = studentAnswers.Where(s => s.IsSubmitted).GroupBy(s => s.StudentId).Count();
            paperReport.totalStudentCount = studentAnswers.GroupBy(s => s.StudentId).Count();
            // Average is zero when no answer is online.
            paperReport.avgScore = MathUtil.RoundToNegative(studentAnswers.Where(s => s.Online).Select(s => s.Score).DefaultIfEmpty().Average(), 1);
            return paperReport;
        }
    }
}
