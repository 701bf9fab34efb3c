namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 学生答题的状态
    /// </summary>
    public enum ClassQuestionAnswerStatus
    {
        /// <summary>
        /// 正确
        /// </summary>
        CORRECT = 0,
        /// <summary>
        /// 错误
        /// </summary>
        ERROR = 1,
        /// <summary>
        /// 部分正确
        /// </summary>
        PARTIAL_CORRECT = 2,
        /// <summary>
        /// 没有提交
        /// </summary>
        NOTSUBMITED = 3,
        /// <summary>
        /// 离线
        /// </summary>
        OFFLINE = 4
    }
}
