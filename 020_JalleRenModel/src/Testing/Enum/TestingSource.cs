namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// Stored by name inside setting keys, so renaming a member breaks existing keys.
    /// </summary>
    public enum TestingSource
    {
        /// <summary>
        /// 已获取报告界面
        /// </summary>
        Classroom,

        /// <summary>
        /// 备课发布 - 作业发布未移动到备课前，故此处发布代表"备课发布"
        /// </summary>
        Homework,

        /// <summary>
        /// 课堂提问提问汇总
        /// </summary>
        ClassQuestion,

        /// <summary>
        /// 最近报告界面
        /// </summary>
        LatestReport,

        /// <summary>
        /// 训练
        /// </summary>
        Training
    }
}
