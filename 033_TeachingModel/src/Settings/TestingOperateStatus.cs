namespace Teaching.Model.Settings
{
    /// <summary>
    /// 学生测试状态
    /// </summary>
    public enum TestingOperateStatus
    {
        /// <summary>
        /// 正在提交
        /// </summary>
        Submitting = 0,
        /// <summary>
        /// 数据收讫
        /// </summary>
        Received = 1,
        /// <summary>
        /// 已关闭
        /// </summary>
        Closed
    }
}
