namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 题目发布状态
    /// </summary>
    public enum TestingPublishStatus
    {
        /// <summary>
        /// 发布前
        /// </summary>        
        BeforePublish = 0,
        /// <summary>
        /// 发布中
        /// </summary>        
        Publishing = 1,
        /// <summary>
        /// 发布后
        /// </summary>        
        AfterPublish = 2,
    }
}
