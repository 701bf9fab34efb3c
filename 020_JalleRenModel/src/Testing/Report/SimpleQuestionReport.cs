namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 简单题目报告，主要用于课堂互动的报告，显示题目正确题（客观题＝正确学生数／总学生数，主观题＝正确学生数／正确＋错误学生数
    /// </summary>
    public class SimpleQuestionReport
    {
        /// <summary>
        /// 试题id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 试题编码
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
        /// 正确学生数
        /// </summary>
        public double correctRate { get; set; }
    }
}
