namespace JalleRenIPC.Model
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum IPCChannelStatus
    {
        /// <summary>
        /// 已关闭
        /// </summary>
        Closed,

        /// <summary>
        /// 已就绪
        /// </summary>
        Ready,
    }
}
