using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Default has the same value as AutoFit, and Stretch follows at 3.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 适应策略
    /// </summary>
    public enum FittingMode
    {
        /// <summary>
        /// 手动
        /// </summary>
        Manual,
        /// <summary>
        /// 尺寸适应
        /// </summary>
        ResizeFit,
        /// <summary>
        /// 自动适应
        /// </summary>
        AutoFit,
        /// <summary>
        /// 默认
        /// </summary>
        Default = 2,
        /// <summary>
        /// 拉伸
        /// </summary>
        Stretch
    }
}
