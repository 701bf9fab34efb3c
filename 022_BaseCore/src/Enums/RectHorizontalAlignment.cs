using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Order differs from WPF HorizontalAlignment, so cast between them by name, not by number.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 水平对齐方式
    /// </summary>
    public enum RectHorizontalAlignment
    {
        /// <summary>
        /// 水平对齐左边
        /// </summary>
        Left,
        /// <summary>
        /// 水平对齐右边
        /// </summary>
        Right,
        /// <summary>
        /// 水平居中
        /// </summary>
        Center
    }
}
