namespace JalleRen.ApiHub.Model.Training
{
    /// <summary>
    /// 训练提醒状态
    /// </summary>
    public enum TrainingStatus
    {
        /// <summary>
        /// 进行中(已结束)
        /// </summary>
        IN_PROGRESS_ENDED = 0
    }
}
