using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// None is last, not 0, so a default value means Reflection0Pt.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 倒影类型枚举
    /// </summary>
    public enum ReflectionType
    {
        /// <summary>
        /// 上
        /// </summary>
        Reflection0Pt,
        /// <summary>
        /// 上，偏右
        /// </summary>
        Reflection4Pt,
        /// <summary>
        /// 上，偏左
        /// </summary>
        Reflection8Pt,
        /// <summary>
        /// 下
        /// </summary>
        Reflection0PtHalf,
        /// <summary>
        /// 下，偏右
        /// </summary>
        Reflection4PtHalf,
        /// <summary>
        /// 下，偏左
        /// </summary>
        Reflection8PtHalf,
        /// <summary>
        /// 整个倒影
        /// </summary>
        Reflection0PtAll,
        /// <summary>
        /// 偏右整个倒影
        /// </summary>
        Reflection4PtAll,
        /// <summary>
        /// 偏左整个倒影
        /// </summary>
        Reflection8PtAll,
        /// <summary>
        /// 无倒影
        /// </summary>
        None
    }
}
