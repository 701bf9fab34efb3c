namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 简单的题目汇报 - 试题得分率总结面
    /// </summary>
    public class SimpleQuestionReport
    {
        /// <summary>
        /// 题目Id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 题号
        /// </summary>
        public int questionNo { get; set; }

        /// <summary>
        /// 是否是客观题
        /// </summary>
        public bool objective { get; set; }

        /// <summary>
        /// 平均正确率
        /// </summary>
        public double avgCorrectRate { get; set; }

        /// <summary>
        /// 正确率-撤掉了查看试题学生正确率
        /// </summary>
        public double correctRate { get; set; }
    }
}
