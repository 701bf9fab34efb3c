namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// Marks whether the answer came from the whole class or from a group.
    /// </summary>
    public enum AnswerType
    {
        /// <summary>
        /// 课堂作答
        /// </summary>
        Class,

        /// <summary>
        /// 小组作答
        /// </summary>
        Group
    }
}
