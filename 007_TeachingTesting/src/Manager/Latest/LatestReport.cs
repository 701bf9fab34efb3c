/*
 * Serves report data for the most recent test from the local cache. Each lookup reads the cached
 * LatestTestingReport stored under one key and returns one part of it, so the testingId argument
 * plays no part in choosing the data.
 */
using Teaching.Model.Testing;
using Teaching.Model.Testing.Report;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Testing.Manager.Factory;
using System.Linq;
using System.Threading.Tasks;

namespace Teaching.Testing.Manager.Latest
{
    internal class LatestReport : IReport
    {
        private LatestTestingReport GetLatestReport()
        {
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

        public async Task<QuestionVo> GetQuestionReportAsync(string questionId, int questionNo = 0)
        {
            // The search runs on a thread-pool thread, and ConfigureAwait(false) lets the
            // continuation resume without returning to the caller's context.
            return await Task.Run(() =>
            {
                var list = GetLatestReport().QuestionReports;
                // If no question reports are cached, the result is null instead of an error from
                // FirstOrDefault.
                if (list == null) { return null; }
                // Matches on questionId alone and returns the first match, or null when nothing
                // matches.
                return list.FirstOrDefault(q => q.questionId == questionId);
            }).ConfigureAwait(false);
        }
    }
}
