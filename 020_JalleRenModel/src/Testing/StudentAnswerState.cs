using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 学生作答记录
    /// </summary>
    public class StudentAnswerState
    {
        /// <summary>
        /// 选项名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 选项值
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 状态，
        /// 状态('CORRECT','FAULT','LESS_ITEM','LARGE_ITEM','UNANSWER',BLANK)
        /// </summary>
        public AnswerStatus status { get; set; }
    }
}
