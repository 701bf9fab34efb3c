using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 试卷报告
    /// </summary>
    public class PaperReport
    {
        /// <summary>
        /// 测评id
        /// </summary>
        public string testingId { get; set; }

        /// <summary>
        /// 是否已领取奖励
        /// </summary>
        public bool isRewarded { get; set; }

        /// <summary>
        /// 本次提交学生数
        /// </summary>
        public int submitStudentCount { get; set; }

        /// <summary>
        /// 课时总学生数
        /// </summary>
        public int totalStudentCount { get; set; }

        /// <summary>
        /// 本次课提交总次数
        /// </summary>
        public int submitTestCount { get; set; }

        /// <summary>
        /// 本次课平均分数
        /// </summary>
        public double avgScore { get; set; }

        /// <summary>
        /// 选项报告
        /// </summary>
        public List<OptionReport> optionReports { get; set; }

        /// <summary>
        /// 题目列表
        /// </summary>
        public List<QuestionVo> questions { get; set; }

        /// <summary>
        ///测评模式 1. none－没有AI－默认参数 2. normal－开启AI
        /// </summary>
        public string testingMode { get; set; }
    }
}
