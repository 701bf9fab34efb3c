namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 接口返回结果：服务端的 {success, message, code} 包装，或本地操作的结果
    /// </summary>
    public class ResultWrapper
    {
        public ResultWrapper()
        {
        }

        public ResultWrapper(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// 业务码，如 1245 为空间不足
        /// </summary>
        public int Code { get; set; }
    }

    /// <summary>
    /// 带数据的接口返回结果 {success, body, message, code}
    /// </summary>
    public class ResultWrapper<T> : ResultWrapper
    {
        public ResultWrapper()
        {
        }

        public ResultWrapper(bool success, string message) : base(success, message)
        {
        }

        public T Body { get; set; }
    }
}
