using log4net;
using log4net.Core;
using System;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 日志辅助类
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Every call goes to the single logger named "jalleren", so whether a record is written
        /// depends on the log4net configuration for that name and level. Other helpers log
        /// swallowed exceptions through Debug, so those show up only when debug level is enabled.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("jalleren");

        /// <summary>
        /// Debug日志
        /// </summary>
        /// <param name="msg"></param>
        public static void Debug(string msg)
        {
            log.Debug(msg);
        }

        /// <summary>
        /// Debug日志
        /// </summary>
        /// <param name="msg"></param>
        public static void Debug(string msg, Exception ex)
        {
            log.Debug(msg, ex);
        }

        /// <summary>
        /// Info日志
        /// </summary>
        /// <param name="msg"></param>
        public static void Info(string msg)
        {
            log.Info(msg);
        }

        /// <summary>
        /// Error日志
        /// </summary>
        /// <param name="msg"></param>
        public static void Error(string msg)
        {
            log.Error(msg);
        }

        /// <summary>
        /// Error日志
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Error(object message, Exception exception)
        {
            log.Error(message, exception);
        }

        /// <summary>
        /// Error日志
        /// </summary>
        /// <param name="error"></param>
        public static void Error(object error)
        {
            log.Error(error);
        }
    }
}
