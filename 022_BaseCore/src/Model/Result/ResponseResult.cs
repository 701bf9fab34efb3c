/*
 * Carries a service reply made of Success, a numeric Code and Message, with an optional typed Body
 * in the generic subclass.
 */
namespace BaseCore.Model.Result
{
    [System.Serializable]
    public class ResponseResult<T> : ResponseResult
    {
        public T Body { get; set; }
    }

    [System.Serializable]
    public class ResponseResult
    {
        public int Code { get; set; }
        /// <summary>
        /// 错误消息内容
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 是否标志成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// True only when Success is set and Code is 0; Success true with Code 5 gives false.
        /// </summary>
        public bool BizSuccess { get => this.Success && this.Code == 0; }


    }
}
