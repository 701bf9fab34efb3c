namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 班级提交报告
    /// </summary>
    public class ClassSubmitReport
    {
        /// <summary>
        /// 已提交学生数
        /// </summary>
        public int submitStudentCount { get; set; }

        /// <summary>
        /// 未提交学生数
        /// </summary>
        public int offlineStudentCount { get; set; }

        /// <summary>
        /// 总学生数
        /// </summary>
        public int totalStudentCount
        {
            // Derived, not stored: 25 submitted plus 5 offline gives 30. Deserializing does not
            // set it.
            get { return submitStudentCount + offlineStudentCount; }
        }

        /// <summary>
        /// 优秀学生数
        /// </summary>
        public int excellentStudentCount { get; set; }

        /// <summary>
        /// 良好学生数
        /// </summary>
        public int goodStudentCount { get; set; }

        /// <summary>
        /// 中等学生数
        /// </summary>
        public int generalStudentCount { get; set; }
    }
}
