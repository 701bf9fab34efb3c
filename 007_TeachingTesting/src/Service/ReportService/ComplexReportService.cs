/*
 * Builds the class-level summary of a testing from the cached testing and the student answer
 * repository. When the cache holds no SimpleTesting, an empty ComplexReport comes back with none
 * of its fields set.
 */
using Teaching.Core.Helpers;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Report;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Service.DAO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Teaching.Testing.Service.ReportService
{
    internal class ComplexReportService
    {
        public static ComplexReport GetComplexReport(string testingId)
        {
            ComplexReport complexReport = new ComplexReport();
            if (LocalCacheHelper.GetCache(CacheKey.TestingCacheKey) is SimpleTesting testing)
            {
                List<ClassStudentAnswerReportVo> studentAnswerReports = StudentAnswerRepository.GetClassStudentAnswerReport(testingId);
                complexReport.homeworkId = testingId.ToInt();
                complexReport.title = testing.Tilte;
                complexReport.totalQuestionCount = testing.QuestionTotal;
                complexReport.studentAnswerReports = studentAnswerReports;
                complexReport.classSubmitReport = StudentAnswerRepository.GetClassSubmittedReport(testingId);
                // The submitted and offline counts are recomputed from the per-student reports,
                // overwriting those fields as returned by the repository. With 30 reports and 27
                // online, 27 count as submitted and 3 as offline.
                complexReport.classSubmitReport.submitStudentCount = studentAnswerReports.Count(s => s.online);
                complexReport.classSubmitReport.offlineStudentCount = studentAnswerReports.Count - complexReport.classSubmitReport.submitStudentCount;
                complexReport.questionCorrectRates = StudentAnswerRepository.GetSimpleQuestionReports(testingId);
            }
            return complexReport;
        }
    }
}
