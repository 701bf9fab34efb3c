/*
 * Reasons the Nginx service can fail to start, each with a display description; None, zero, means
 * no failure.
 */
using System.ComponentModel;

namespace JalleRen.Service.Manager
{
    /// <summary>
    /// Only None and PortUsedByAnotherProcess have explicit values; the last two follow as 2 and 3.
    /// </summary>
    public enum NginxStartFailedType
    {
        #region 服务启动失败原理

        /// <summary>
        /// 无
        /// </summary>
        [Description("无")]
        None = 0,

        /// <summary>
        /// 端口被其他程序占用
        /// </summary>
        [Description("端口被其他程序占用")]
        PortUsedByAnotherProcess = 1,

        /// <summary>
        /// 访问nginx失败
        /// </summary>      
        [Description("访问nginx失败")]
        CommunicationFailure,

        /// <summary>
        /// nginx根目录不存在
        /// </summary>
        [Description("nginx根目录不存在")]
        BaseDirectoryNotExists,

        #endregion
    }
}
