using Newtonsoft.Json;
using System.Collections.Generic;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 试卷的报告
    /// 提供给课堂内试题接口使用
    /// </summary>
    public class PaperReport
    {
        /// <summary>
        /// 试卷Id
        /// </summary>
        public string testingId { get; set; }

        /// <summary>
        /// 提交人数
        /// </summary>
        public int submitStudentCount { get; set; }

        /// <summary>
        /// 全部人数
        /// </summary>
        public int totalStudentCount { get; set; }

        /// <summary>
        /// 提交份数
        /// </summary>
        public int submitTestCount { get; set; }

        /// <summary>
        /// 平均得分
        /// </summary>
        public double avgScore { get; set; }

        /// <summary>
        /// 选择项统计报告
        /// </summary>
        public List<OptionReport> optionReports { get; set; }

        /// <summary>
        /// 题目报告列表
        /// </summary>
        public List<QuestionVo> questions { get; set; }


        /// <summary>
        /// Report mode as a raw string, not the TestingMode enum.
        /// </summary>
        public string testingMode { get; set; }

        /// <summary>
        /// Whether the paper was accepted into the bank.
        /// </summary>
        public bool isRewarded { get; set; }
    }
}
