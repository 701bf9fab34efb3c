namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// Per-student answer summary for a class report; lowercase names match JSON keys.
    /// </summary>
    public class ClassStudentAnswerReportVo
    {
        /// <summary>
        /// 学生Id
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// 提交时间
        /// </summary>
        public string submitTime { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 正确率
        /// </summary>
        public double correctRate { get; set; }

        /// <summary>
        /// 客观题总量
        /// </summary>
        public int objectiveTotalCount { get; set; }

        /// <summary>
        /// 答对客观题数量
        /// </summary>
        public int correctObjectiveCount { get; set; }

        /// <summary>
        /// 主观题总量
        /// </summary>
        public int subjectiveTotalCount { get; set; }

        /// <summary>
        /// 提交主观题数量
        /// </summary>
        public int submitSubjectiveCount { get; set; }

        /// <summary>
        /// 提交题目数量
        /// </summary>
        public int submitQuestionCount { get; set; }

        /// <summary>
        /// 花费时间字符串
        /// </summary>
        public string spendTime { get; set; }

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool online { get; set; }
    }
}
