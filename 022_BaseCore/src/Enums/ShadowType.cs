using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// None is last, so a default value means PerspectiveRightUp.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 阴影类型枚举
    /// </summary>
    public enum ShadowType
    {
        /// <summary>
        /// 右上阴影
        /// </summary>
        PerspectiveRightUp,
        /// <summary>
        /// 左上阴影
        /// </summary>
        PerspectiveLeftUp,
        /// <summary>
        /// 右下阴影
        /// </summary>
        PerspectiveRightDown,
        /// <summary>
        /// 左下阴影
        /// </summary>
        PerspectiveLeftDown,
        /// <summary>
        /// 垂直向下阴影
        /// </summary>
        PerspectiveDown,
        /// <summary>
        /// 环绕阴影
        /// </summary>
        Arround,
        /// <summary>
        /// 135度环绕阴影
        /// </summary>
        Arround135,
        /// <summary>
        /// 225度环绕阴影
        /// </summary>
        Arround225,
        /// <summary>
        /// 180度环绕阴影
        /// </summary>
        Arround180,
        /// <summary>
        /// 无阴影
        /// </summary>
        None
    }
}
