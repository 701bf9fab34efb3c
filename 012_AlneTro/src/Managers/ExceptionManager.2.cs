namespace AlneTro.Managers
{
    public enum ExceptionType
    {
        /// <summary>
        /// 网络错误
        /// </summary>
        NetworkError,
        /// <summary>
        /// 请求超时
        /// </summary>
        RequestTimeout,
        /// <summary>
        /// 服务器返回错误
        /// </summary>
        ServerError
    }
    /// <summary>
    /// Confirm waits for the user to acknowledge, Tips only informs, and UserDefined leaves
    /// handling to the caller.
    /// </summary>
    public enum HandleExceptionType
    {
        /// <summary>
        /// 需要用户确认，并且此错误信息在IEBooks中进行提示
        /// </summary>
        Confirm,
        /// <summary>
        /// 仅仅用于通知用户，并且此错误信息在IEBooks中进行提示
        /// </summary>
        Tips,
        /// <summary>
        /// 用户自定义处理方式
        /// </summary>
        UserDefined
    }
}
