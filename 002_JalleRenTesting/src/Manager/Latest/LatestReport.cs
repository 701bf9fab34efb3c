/*
 * Serves report views from the last report stored in the local cache instead of computing them, so
 * the testingId arguments are not used.
 */
using System.Linq;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Testing.Manager.Factory;

namespace JalleRen.Testing.Manager.Latest
{
    internal class LatestReport : IReport
    {
        private LatestTestingReport GetLatestReport()
        {
            // Read fresh on every call, so each getter reflects whatever report is cached at that
            // moment.
            return LocalCacheHelper.GetCache<LatestTestingReport>(CacheKey.LatestReportCacheKey);
        }

        public ComplexReport GetComplexReport(string testingId)
        {
            return GetLatestReport().TestingReport;
        }

        public PaperReport GetPaperReport(string testingId)
        {
            return GetLatestReport().PaperReport;
        }

        /// <summary>
        /// questionNo is not used; a question is matched by id only, and a missing list or id gives
        /// null.
        /// </summary>
        public QuestionVo GetQuestionReport(string questionId, int questionNo = 0)
        {
            var questionReports = GetLatestReport().QuestionReports;
            if (questionReports == null)
            {
                return null;
            }
            return questionReports.FirstOrDefault(q => q.questionId == questionId);
        }
    }
}
