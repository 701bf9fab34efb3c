namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 数据来源
    /// </summary>
    public enum TestingSource
    {
        /// <summary>
        /// 课堂问题创建
        /// </summary>
        Classroom = 0,

        /// <summary>
        /// 作业创建
        /// </summary>
        Homework = 1,

        /// <summary>
        /// 课堂表现问题创建
        /// </summary>
        ClassQuestion = 2,

        /// <summary>
        /// 课堂报告手动命题
        /// </summary>
        LatestReport = 3,

        /// <summary>
        /// 训练题
        /// </summary>
        Training = 4,

    }
}
