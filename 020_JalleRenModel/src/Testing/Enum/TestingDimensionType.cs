namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// Speaking dimensions use the 10s and writing dimensions use the 20s.
    /// </summary>
    public enum TestingDimensionType
    {
        /// <summary>
        /// 完整性
        /// </summary>
        Integrity = 10,

        /// <summary>
        /// 朗读发音
        /// </summary>
        Pronunciation = 11,

        /// <summary>
        /// 流畅度
        /// </summary>
        Fluency = 12,

        /// <summary>
        /// 语调语感
        /// </summary>
        Intonation = 13,

        /// <summary>
        /// 词汇得分
        /// </summary>
        WordScore = 20,

        /// <summary>
        /// 语法得分
        /// </summary>
        GrammarScore = 21,

        /// <summary>
        /// 结构得分
        /// </summary>
        StructureScore = 22,

        /// <summary>
        /// 内容得分
        /// </summary>
        TopicScore = 23
    }
}
