namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 模式枚举
    /// </summary>
    public enum TestingMode
    {
        /// <summary>
        /// default
        /// </summary>
        DEFAULT = 0,
        /// <summary>
        /// AI
        /// </summary>
        AI = 1,
        /// <summary>
        /// 人机对话
        /// </summary>
        DIALOG = 2,
        /// <summary>
        /// 跟读
        /// </summary>
        FOLLOW = 3,
        /// <summary>
        /// 单词
        /// </summary>
        WORD = 4,
        /// <summary>
        /// 课堂-闯关文章
        /// </summary>
        CLASS_PASSAGES = 5,
        /// <summary>
        /// 课堂-人机对话
        /// </summary>
        CLASS_DIALOG = 6,
        /// <summary>
        /// 课堂-投票
        /// </summary>
        VOTE = 7,
    }
}
