/*
 * Two enums whose members carry Description attributes with display text. One tracks the stages of
 * a data upload, and the other classifies why nginx failed to start.
 */
using System.ComponentModel;

namespace Teaching.Service.Manager
{
    /// <summary>
    /// 数据上传状态
    /// </summary>
    public enum FeedbackStatus
    {
        [Description("正在打包")]
        Packaging,
        [Description("正在上传")]
        Uploading,
        [Description("上传成功")]
        Success,
        [Description("上传失败")]
        Fail
    }

    /// <summary>
    /// Nginx启动失败类型
    /// </summary>
     public enum NginxStartFailedType
    {
        /// <summary>
        /// None is the value for no failure, so the other members each name a specific cause.
        /// </summary>
        [Description("无")]
        None,
        /// <summary>
        /// 端口被其他程序占用
        /// </summary>
        [Description("端口被其他程序占用")]
        PortUsedByAnotherProcess,
        [Description("访问nginx失败")]
        CommunicationFailure,
        [Description("nginx根目录不存在")]
        BaseDirectoryNotExists,
    }
}
