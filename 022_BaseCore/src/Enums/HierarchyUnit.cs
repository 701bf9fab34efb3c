using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Fixed z-index values used as numbers.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 层级单位
    /// </summary>
    public enum HierarchyUnit
    {
        /// <summary>
        /// 一般zindex
        /// </summary>
        NormalZIndex = 99,
        /// <summary>
        /// 最大zindex
        /// </summary>
        MaxZIndex = 999,
    }
}
