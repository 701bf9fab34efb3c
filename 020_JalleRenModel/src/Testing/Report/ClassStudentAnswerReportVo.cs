using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 学生报告
    /// </summary>
    public class ClassStudentAnswerReportVo
    {
        /// <summary>
        /// 学生Id
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// Student name.
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// 学生提交时间
        /// </summary>
        public string submitTime { get; set; }

        /// <summary>
        /// Start time, stored as a string like submitTime.
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 学生提交正确率
        /// 存在0，1，-1 错 对 部分对
        /// </summary>
        public double correctRate { get; set; }

        /// <summary>
        /// 客观题总数
        /// </summary>
        public int objectiveTotalCount { get; set; }

        /// <summary>
        /// 学生客观题正确数量
        /// </summary>
        public int correctObjectiveCount { get; set; }

        /// <summary>
        /// 主观题总数
        /// </summary>
        public int subjectiveTotalCount { get; set; }

        /// <summary>
        /// 主观题提交数量
        /// </summary>
        public int submitSubjectiveCount { get; set; }

        /// <summary>
        /// 课题提交数量
        /// </summary>
        public int submitQuestionCount { get; set; }

        /// <summary>
        /// 作业所用时间 单位 秒
        /// </summary>
        public string spendTime { get; set; }

        /// <summary>
        /// Online state for classroom interaction.
        /// </summary>
        public bool online { get; set; }
    }
}
