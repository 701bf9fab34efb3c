namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// Speaking dimensions use the 10s and writing dimensions the 20s.
    /// </summary>
    public enum TestingDimensionType
    {
        /// <summary>
        /// 完整度
        /// </summary>
        Integrity = 10,
        /// <summary>
        /// 发音
        /// </summary>
        Pronunciation = 11,
        /// <summary>
        /// 流利度
        /// </summary>
        Fluency = 12,
        /// <summary>
        /// 情感/语调
        /// </summary>
        Intonation = 13,

        /// <summary>
        /// 词汇
        /// </summary>
        WordScore = 20,
        /// <summary>
        /// 语法
        /// </summary>
        GrammarScore = 21,
        /// <summary>
        /// 篇章结构
        /// </summary>
        StructureScore = 22,
        /// <summary>
        /// 切题
        /// </summary>
        TopicScore = 23
    }
}
