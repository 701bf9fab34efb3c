namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// Starts at 1, so the default 0 is not a defined member.
    /// </summary>
    public enum ReviewType
    {
        /// <summary>
        /// 普通试卷人工打分
        /// </summary>
        MANUAL = 1,
        /// <summary>
        /// 随堂提问人工点评
        /// </summary>
        QUESTION_REVIEW = 2,
        /// <summary>
        /// 写作AI点评
        /// </summary>
        AI_WRITING = 3,
        /// <summary>
        /// 口语AI点评
        /// </summary>
        AI_SPEAKING = 4
    }
}
