namespace JalleRen.Model.Settings
{
    /// <summary>
    /// Stored by name as the value of a Setting. Renaming a member breaks reading of saved values.
    /// </summary>
    public enum TestingOperateStatus
    {
        //试卷创建完毕开始提交
        Submitting,
        //报告生成完毕 -> 首次进入报告界面收到回调
        Received,
        //关闭试卷
        Closed
    }
}
