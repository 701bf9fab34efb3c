using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Translate is the default value 0.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 操作类型（移动/旋转/缩放）  Manipulation type(Translate/Rotate/Scale)
    /// </summary>
    public enum Manipulation3DType
    {
        /// <summary>
        ///     移动。  Translate.
        /// </summary>
        Translate,

        /// <summary>
        ///     旋转。   Rotate.
        /// </summary>
        Rotate,

        /// <summary>
        ///     缩放。  Scale.
        /// </summary>
        Scale
    }

}
