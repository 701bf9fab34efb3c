namespace JalleRen.Controls.GeneralWindow
{
    /// <summary>
    /// 弹窗返回值
    /// </summary>
    public enum ConfirmWindowRetCode
    {
        /// <summary>
        /// CLOSE is 0, so a default ConfirmWindowRetCode reads as closed.
        /// </summary>
        CLOSE = 0, //关闭
        ENSURE, //确定
        CANCEL //取消
    }
}
