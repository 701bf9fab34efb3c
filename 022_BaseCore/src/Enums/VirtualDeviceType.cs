using System;

namespace BaseCore.Enums
{
    /// <summary>
    /// Device is the default value 0.
    /// </summary>
    [Serializable]
    public enum VirtualDeviceType
    {
        /// <summary>
        /// 物理系统设备
        /// </summary>
        Device,
        /// <summary>
        /// 丢失的设备
        /// </summary>
        LostCapture,
        /// <summary>
        /// 手工写入
        /// </summary>
        Manual


    }
}
