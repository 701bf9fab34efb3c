using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Uniform keeps the whole content inside the area.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 拉升方式
    /// </summary>
    public enum RectStretch
    {
        /// <summary>
        /// 统一拉伸
        /// </summary>
        Uniform,
        /// <summary>
        /// 统一拉伸至填满
        /// </summary>
        UniformToFill
    }
}
