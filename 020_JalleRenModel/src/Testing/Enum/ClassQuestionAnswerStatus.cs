namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// Names are parsed into StudentAnswerStatus.AnswerStates, and OFFLINE has no counterpart
    /// there.
    /// </summary>
    public enum ClassQuestionAnswerStatus
    {
        CORRECT, // 全对
        ERROR, // 全错
        PARTIAL_CORRECT, // 部分正确
        NOTSUBMITED, // 未提交
        OFFLINE // 学生离开
    }
}
