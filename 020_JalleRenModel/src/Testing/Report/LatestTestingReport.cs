/*
 * Bundles a version string with the composite report, the paper report and the per-question
 * reports.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// All three report parts start as empty objects or an empty list, so callers can fill them
    /// without null checks, whichever constructor is used.
    /// </summary>
    public class LatestTestingReport
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 复合报告
        /// </summary>
        public ComplexReport TestingReport { get; set; } = new ComplexReport();

        /// <summary>
        /// 试卷报告
        /// </summary>
        public PaperReport PaperReport { get; set; } = new PaperReport();

        /// <summary>
        /// 课题报告
        /// </summary>
        public List<QuestionVo> QuestionReports { get; set; } = new List<QuestionVo>();

        public LatestTestingReport() { }

        public LatestTestingReport(string version)
        {
            Version = version;
        }
    }
}
