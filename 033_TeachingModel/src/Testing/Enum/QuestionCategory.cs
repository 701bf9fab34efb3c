namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 试题类型
    /// </summary>
    public enum QuestionCategory
    {
        /// <summary>
        /// 客观
        /// </summary>
        OBJECTIVE,
        /// <summary>
        /// 主观
        /// </summary>
        SUBJECTIVE
    }
}
