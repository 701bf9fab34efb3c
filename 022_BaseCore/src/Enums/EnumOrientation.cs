using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// TopLeft and LeftTop, among others, are separate values with the same meaning, so comparisons
    /// must check both.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 方向
    /// </summary>
    public enum EnumOrientation
    {
        /// <summary>
        /// 左
        /// </summary>
        Left,
        /// <summary>
        /// 上
        /// </summary>
        Top,
        /// <summary>
        /// 右
        /// </summary>
        Right,
        /// <summary>
        /// 下
        /// </summary>
        Bottom,
        /// <summary>
        /// 左上
        /// </summary>
        TopLeft,
        /// <summary>
        /// 右上
        /// </summary>
        TopRight,
        /// <summary>
        /// 右下
        /// </summary>
        BottomRight,
        /// <summary>
        /// 左下
        /// </summary>
        BottomLeft,
        /// <summary>
        /// 左上
        /// </summary>
        LeftTop,
        /// <summary>
        /// 右上
        /// </summary>
        RightTop,
        /// <summary>
        /// 左下
        /// </summary>
        LeftBottom,
        /// <summary>
        /// 右下
        /// </summary>
        RightBottom
    }
}
