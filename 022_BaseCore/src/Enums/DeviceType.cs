using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Default value is Mouse.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 设备类型（鼠标/触摸笔/触摸）   Device type(Mouse/Stylus/Touch).
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        ///     鼠标。  Mouse.
        /// </summary>
        Mouse,

        /// <summary>
        ///     触摸笔。   Stylus.
        /// </summary>
        Stylus,

        /// <summary>
        ///     触摸。   Touch.
        /// </summary>
        Touch
    }

}
