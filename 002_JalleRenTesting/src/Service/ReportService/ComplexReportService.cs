/*
 * Assembles a class-wide summary report for one testing from the cached SimpleTesting and from
 * StudentAnswerRepository. When the cache holds no SimpleTesting, an empty ComplexReport comes
 * back.
 */
using JalleRen.Core.Helpers;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Service.DAO;
using System.Linq;

namespace JalleRen.Testing.Service.ReportService
{
    class ComplexReportService
    {
        public static ComplexReport GetComplexReport(string testingId)
        {
            ComplexReport complexReport = new ComplexReport();
            if (LocalCacheHelper.GetCache(CacheKey.TestingCacheKey) is SimpleTesting testing)
            {
                var classStudentAnswerReports = StudentAnswerRepository.GetClassStudentAnswerReport(testingId);
                complexReport.homeworkId = testingId.ToInt();
                complexReport.title = testing.Tilte;
                complexReport.totalQuestionCount = testing.QuestionTotal;
                complexReport.studentAnswerReports = classStudentAnswerReports;
                complexReport.classSubmitReport = StudentAnswerRepository.GetClassSubmittedReport(testingId);
                // The submit count from GetClassSubmittedReport is replaced by the number of
                // per-student reports marked online, and every other report counts as offline.
                // With 30 reports and 27 online, that gives 27 and 3.
                complexReport.classSubmitReport.submitStudentCount =
                    classStudentAnswerReports.Count(s => s.online);
                complexReport.classSubmitReport.offlineStudentCount = classStudentAnswerReports.Count - complexReport.classSubmitReport.submitStudentCount;
                complexReport.questionCorrectRates =
                    StudentAnswerRepository.GetSimpleQuestionReports(testingId);
            }

            return complexReport;
        }
    }
}
