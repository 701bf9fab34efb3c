namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 类型
    /// </summary>
    public enum AnswerType
    {
        /// <summary>
        /// 人
        /// </summary>
        Class,
        /// <summary>
        /// 组
        /// </summary>
        Group
    }
}
