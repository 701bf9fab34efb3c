/*
 * Response models for service calls: ResponseResult holds a code, a message and a Success flag,
 * and ResponseResult<T> adds a typed Body. BizSuccess is true only when Success is true and Code
 * is 0. The CreateErrorResponseResult helpers return a result with Success false, the given
 * message, Code 0 and Body at its default, so BizSuccess is false for them.
 */
using System;

namespace Teaching.Core.Model.Result
{
    [Serializable]
    public class ResponseResult<T> : ResponseResult
    {
        /// <summary>
        /// 返回的数据体
        /// </summary>
        public T Body { get; set; }

        /// <summary>
        /// 生成Error响应模型
        /// </summary>
        /// <param name="message">错误消息</param>
        /// <returns></returns>
        public static ResponseResult<T> CreateErrorResponseResult(string message)
        {
            var result = new ResponseResult<T>
            {
                Success = false,
                Message = message
            };
            return result;
        }
    }

    [Serializable]
    public class ResponseResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 响应消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 是否访问成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 业务是否成功
        /// </summary>
        public bool BizSuccess { get => Success && Code == 0; }

        /// <summary>
        /// 生成Error响应模型
        /// </summary>
        /// <param name="message">错误消息</param>
        /// <returns></returns>
        public static ResponseResult CreateErrorResponseResult(string message)
        {
            var result = new ResponseResult
            {
                Success = false,
                Message = message
            };
            return result;
        }

        /// <summary>
        /// Produces the same result as ResponseResult&lt;T&gt;.CreateErrorResponseResult, callable
        /// from the non-generic class with an explicit type argument.
        /// </summary>
        public static ResponseResult<T> CreateErrorResponseResult<T>(string message)
        {
            var result = new ResponseResult<T>
            {
                Success = false,
                Message = message
            };
            return result;
        }
    }
}
