/*
 * Bundles the latest report data under a version string: the aggregate testing report, the paper
 * report and the parent-question reports. Each of these starts out initialized, so a new instance
 * has no null members except Version.
 */
using System.Collections.Generic;

namespace Teaching.Model.Testing.Report
{
    public class LatestTestingReport
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 试卷报告
        /// </summary>
        public ComplexReport TestingReport { get; set; } = new ComplexReport();

        /// <summary>
        /// 试卷报告
        /// </summary>
        public PaperReport PaperReport { get; set; } = new PaperReport();

        /// <summary>
        /// 题目报告 - 针对复合题中的父题
        /// </summary>
        public List<QuestionVo> QuestionReports { get; set; } = new List<QuestionVo>();

        /// <summary>
        /// Leaves Version null.
        /// </summary>
        public LatestTestingReport()
        {

        }
        public LatestTestingReport(string version)
        {
            this.Version = version;
        }
    }
}
