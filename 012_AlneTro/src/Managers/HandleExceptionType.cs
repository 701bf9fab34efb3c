namespace AlneTro.Managers
{
    /// <summary>
    /// 异常处理类型
    /// </summary>
    public enum ExceptionType
    {
        /// <summary>
        /// 网络连接失败
        /// </summary>
        NetworkError,
        /// <summary>
        /// 请求超时
        /// </summary>
        RequestTimeout,
        /// <summary>
        /// 服务器内部错误
        /// </summary>
        ServerError
    }
   
    /// <summary>
    /// 异常处理方式:确认、提示、自定义
    /// </summary>
    public enum HandleExceptionType
    {
        /// <summary>
        /// How an exception is handled: confirm dialog, tip, or caller-defined handling.
        /// </summary>
        Confirm,
        Tips,
        UserDefined
    }
}
