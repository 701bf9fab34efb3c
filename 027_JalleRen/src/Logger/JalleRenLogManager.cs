using log4net;

namespace JalleRen.Logger
{
    /// <summary>
    /// 日志管理
    /// </summary>
    public static class JalleRenLogManager
    {
        /// <summary>
        /// 默认日志
        /// </summary>
        public static readonly ILog DefaultLogger = LogManager.GetLogger("jalleren");
    }
}
