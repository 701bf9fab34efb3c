using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Order differs from WPF VerticalAlignment.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 垂直对齐方式
    /// </summary>
    public enum RectVerticalAlignment
    {
        /// <summary>
        /// 垂直对齐顶部
        /// </summary>
        Top,
        /// <summary>
        /// 垂直对齐底部
        /// </summary>
        Bottom,
        /// <summary>
        /// 垂直居中
        /// </summary>
        Center
    }
}
