/*
 * Aggregate paper report for a class: header data such as title and question count, a submission
 * summary, per-student answer summaries and per-question correct rates.
 */
using System.Collections.Generic;

namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 大块试卷报告
    /// </summary>
    public class ComplexReport
    {
        /// <summary>
        /// This id is an integer, unlike the string testing and paper ids used by the other report
        /// models.
        /// </summary>
        public int homeworkId { get; set; }

        public bool isRewarded { get; set; }

        public string title { get; set; }

        public int totalQuestionCount { get; set; }

        /// <summary>
        /// 提交报告
        /// </summary>
        public ClassSubmitReport classSubmitReport { get; set; }

        /// <summary>
        /// 班级学生背下提交情况列表
        /// </summary>
        public List<ClassStudentAnswerReportVo> studentAnswerReports { get; set; }

        /// <summary>
        /// 题目正确率简报
        /// </summary>
        public List<SimpleQuestionReport> questionCorrectRates { get; set; }
    }
}
