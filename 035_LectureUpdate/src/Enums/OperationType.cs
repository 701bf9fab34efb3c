namespace Lecture.Update.Enums
{
    /// <summary>
    /// 主窗口的显示状态。
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 进度界面
        /// </summary>
        EndPocess,

        /// <summary>
        /// 发现新版本，询问是否更新
        /// </summary>
        BeforeUpgrade,

        /// <summary>
        /// 更新中
        /// </summary>
        LoadingUpgrade
    }
}
