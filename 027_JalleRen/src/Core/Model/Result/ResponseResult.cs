/*
 * Wraps a service response as a transport success flag, a business code and a message, with an
 * optional typed body. The factory methods build failed results that carry only a message.
 */
using System;

namespace JalleRen.Core.Model.Result
{
    [Serializable]
    public class ResponseResult<T> : ResponseResult
    {
        public T Body { get; set; }

        public static ResponseResult<T> CreateErrorResponseResult(string message)
        {
            return new ResponseResult<T>()
            {
                Success = false, Message = message
            };
        }
    }

    [Serializable]
    public class ResponseResult
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        /// <summary>
        /// Success && Code==0
        /// </summary>
        public bool BizSuccess
        {
            get
            {
                // Example: Success true with Code 3 gives false.
                return Success && Code == 0;
            }
        }
        /// <summary>
        /// Error results leave Code at 0, so BizSuccess is false only because Success is false.
        /// </summary>
        public static ResponseResult CreateErrorResponseResult(string message)
        {
            return new ResponseResult()
            {
                Success = false, Message = message
            };
        }

        public static ResponseResult<T> CreateErrorResponseResult<T>(string message)
        {
            return new ResponseResult<T>()
            {
                Success = false, Message = message
            };
        }
    }
}
