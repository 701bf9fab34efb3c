using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// Overall report; the lowercase names match the JSON.
    /// </summary>
    public class ComplexReport
    {
        /// <summary>
        /// 作业Id
        /// </summary>
        public int homeworkId { get; set; }

        /// <summary>
        /// 是否已领取奖励
        /// </summary>
        public bool isRewarded { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 总题目数量
        /// </summary>
        public int totalQuestionCount { get; set; }

        /// <summary>
        /// 班级提交报告
        /// </summary>
        public ClassSubmitReport classSubmitReport { get; set; }

        /// <summary>
        /// 学生报告
        /// </summary>
        public List<ClassStudentAnswerReportVo> studentAnswerReports { get; set; }

        /// <summary>
        /// 课题正确率
        /// </summary>
        public List<SimpleQuestionReport> questionCorrectRates { get; set; }
    }
}
