using log4net;
using System;

namespace BaseCore.Util
{
    /// <summary>
    /// 日志类
    /// </summary>
    public class Log
    {
        /// <summary>
        /// 日志
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("jalleren");

        /// <summary>
        /// 调试信息
        /// </summary>
        public static void Debug(string msg)
        {
            log.Debug(msg);
        }

        /// <summary>
        /// 调试信息
        /// </summary>
        public static void Debug(string msg, Exception ex)
        {
            log.Debug(msg, ex);
        }

        /// <summary>
        /// 信息
        /// </summary>
        public static void Info(string msg)
        {
            log.Info(msg);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="msg"></param>
        public static void Error(string msg)
        {
            log.Error(msg);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Error(object message,Exception exception)
        {
            log.Error(message,exception);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="error"></param>
        public static void Error(object error)
        {
            log.Error(error);
        }
    }
}
