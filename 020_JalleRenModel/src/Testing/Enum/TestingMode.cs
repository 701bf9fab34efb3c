namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// 口语、写作试卷类型
    /// </summary>
    public enum TestingMode
    {
        /// <summary>
        /// 默认模式：队列考试
        /// </summary>
        DEFAULT = 0,

        /// <summary>
        /// 写作试卷：AI模式
        /// </summary>
        AI = 1,

        /// <summary>
        /// 口语试卷：对话模式
        /// </summary>
        DIALOG = 2,

        /// <summary>
        /// 口语试卷：跟读模式
        /// </summary>
        FOLLOW = 3,

        /// <summary>
        /// 口语试卷：单词模式
        /// </summary>
        WORD = 4,

        /// <summary>
        /// 口语试卷：课内短文模式
        /// </summary>
        CLASS_PASSAGES = 5,

        /// <summary>
        /// 口语试卷：课内对话模式
        /// </summary>
        CLASS_DIALOG = 6,
        /// <summary>
        /// 自定义试卷：投票模式
        /// </summary>
        VOTE = 7
    }
}
