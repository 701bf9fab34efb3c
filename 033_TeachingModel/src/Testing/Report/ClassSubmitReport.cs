namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 试卷提交情况报告 - 班级情况统计使用
    /// </summary>
    public class ClassSubmitReport
    {
        /// <summary>
        /// 已提交学生数量
        /// </summary>
        public int submitStudentCount { get; set; }

        /// <summary>
        /// 未提交学生数量
        /// </summary>
        public int offlineStudentCount { get; set; }

        /// <summary>
        /// 总共学生数量
        /// </summary>
        public int totalStudentCount { get { return submitStudentCount + offlineStudentCount; } }

        /// <summary>
        /// 优秀学生数量
        /// </summary>
        public int excellentStudentCount { get; set; }

        /// <summary>
        /// 良好学生数量
        /// </summary>
        public int goodStudentCount { get; set; }

        /// <summary>
        /// 及格学生数量
        /// </summary>
        public int generalStudentCount { get; set; }
    }
}
