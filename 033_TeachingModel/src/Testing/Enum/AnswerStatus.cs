namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 答题状态
    /// </summary>
    public enum AnswerStatus
    {
        /// <summary>
        /// 未答题目
        /// </summary>
        UNANSWER = 0,
        /// <summary>
        /// 答题未批阅
        /// </summary>
        UNMARK = 1,
        /// <summary>
        /// 答错题目
        /// </summary>
        FAULT = 2,
        /// <summary>
        /// 已经回答（主观题）
        /// </summary>
        ANSWER = 3,
        /// <summary>
        /// 部分正确
        /// </summary>
        PARTIAL = 4,
        /// <summary>
        /// 全对
        /// </summary>
        PERFECT = 8
    }
}
