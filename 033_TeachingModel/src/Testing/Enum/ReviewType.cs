namespace Teaching.Model.Testing.Enum
{

    /// <summary>
    /// 批改方式
    /// </summary>
    public enum ReviewType
    {
        /// <summary>
        /// 人工批改
        /// </summary>
        MANUAL = 1,
        /// <summary>
        /// 整卷提交
        /// </summary>
        QUESTION_REVIEW,
        /// <summary>
        /// AI写作批改
        /// </summary>
        AI_WRITING,
        /// <summary>
        /// AI跟读批改
        /// </summary>
        AI_SPEAKING
    }
}
