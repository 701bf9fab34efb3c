using System.ComponentModel;

namespace JalleRen.Service.Manager
{
    /// <summary>
    /// Members after Packaging take the next numbers by position, so inserting a member shifts the
    /// stored values of those after it.
    /// </summary>
    public enum FeedbackStatus
    {
        #region 打包状态

        /// <summary>
        /// 正在打包
        /// </summary>
        [Description("正在打包")]
        Packaging = 0,

        /// <summary>
        /// 上传中
        /// </summary>
        [Description("正在上传")]
        Uploading,

        /// <summary>
        /// 上传成功
        /// </summary>
        [Description("上传成功")]
        Success,

        /// <summary>
        /// 上传失败
        /// </summary>
        [Description("上传失败")]
        Fail

        #endregion
    }
}
