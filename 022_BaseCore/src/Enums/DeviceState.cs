using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Released is the default value 0.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 设备状态（释放或按下）  Device state(released or pressed).
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        ///     释放状态。   Released state.
        /// </summary>
        Released,

        /// <summary>
        ///     按下状态。  Pressed state.
        /// </summary>
        Pressed
    }

}
