namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 题目类型
    /// </summary>
    public enum TestingType
    {
        /// <summary>
        /// 复杂题目
        /// </summary>
        ComplexTesting = 0,
        /// <summary>
        /// 单个题目
        /// </summary>
        SingleTesting = 1,
    }
}
