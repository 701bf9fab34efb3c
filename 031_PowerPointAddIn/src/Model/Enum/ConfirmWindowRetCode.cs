using System;

namespace PowerPointAddIn.Model.Enum
{
    /// <summary>
    /// 弹窗返回值
    /// </summary>
    public enum ConfirmWindowRetCode
    {
        /// <summary>
        /// As the zero member, CLOSE is also what an unset value reads as.
        /// </summary>
        CLOSE = 0, //关闭
        ENSURE, //确定
        CANCEL //取消
    }
}
