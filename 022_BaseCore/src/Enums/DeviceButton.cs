using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Several names share a value. Parsing or ToString returns the first matching name.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 鼠标或触摸笔按钮。  Mouse or stylus buttons.
    /// </summary>
    public enum DeviceButton
    {
        /// <summary>
        ///     无。   None.
        /// </summary>
        None = 0,

        /// <summary>
        ///     左键。  Mouse left button.
        /// </summary>
        LeftButton = 1,

        /// <summary>
        ///     左键。   Mouse left button.
        /// </summary>
        Normal = 1,

        /// <summary>
        ///     触摸笔尖。   Stylus tip.
        /// </summary>
        Stylus = 1,

        /// <summary>
        ///     右键。   Mouse right button.
        /// </summary>
        Context = 2,

        /// <summary>
        ///     右键。   Mouse right button.
        /// </summary>
        RightButton = 2,

        /// <summary>
        ///     触摸笔笔身。   Stylus barrel.
        /// </summary>
        StylusBarrel = 2,

        /// <summary>
        ///     触摸笔擦除。 Stylus erase.
        /// </summary>
        Eraser = 3


    }

}
