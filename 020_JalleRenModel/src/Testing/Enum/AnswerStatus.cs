namespace JalleRen.Model.Testing.Enum
{
    public enum AnswerStatus
    {
        /// <summary>
        /// Values run 0 to 4 implicitly. PERFECT is pinned to 8.
        /// </summary>
        UNANSWER,
        UNMARK,
        FAULT,
        ANSWER,

        /// <summary>
        /// 部分正确
        /// </summary>
        PARTIAL,

        /// <summary>
        /// 正确
        /// </summary>
        PERFECT = 8
    }
}
