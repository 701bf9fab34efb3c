namespace Teaching.Model.MobileTeaching.Testing.Enum
{
    /// <summary>
    /// Sequence of commands for one test, in numeric order.
    /// </summary>
    public enum TestingStatusCommand
    {
        /// <summary>
        /// 开始
        /// </summary>
        Start = 0,
        /// <summary>
        /// 结束
        /// </summary>
        End = 1,
        /// <summary>
        /// 报告
        /// </summary>
        Report = 2,
        /// <summary>
        /// 关闭
        /// </summary>
        Close = 3
    }
}
