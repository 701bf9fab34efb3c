namespace JalleRen.Controls.MessageTips
{
    /// <summary>
    /// 提示类型，决定提示框的图标
    /// </summary>
    public enum TipType
    {
        /// <summary>
        /// NONE is 0, the value an unset TipType holds.
        /// </summary>
        NONE,
        INFO,
        SUCCESS,
        QUESTION,
        ERROR,
        WARNING,
        LOADING
    }
}
