namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Represents an enumeration of different virtual device type.
    /// </summary>
    public enum VirtualDeviceType
    {
        /// <summary>
        /// device.
        /// </summary>
        Device,

        /// <summary>
        /// lost capture.
        /// </summary>
        LostCapture,

        /// <summary>
        /// manual.
        /// </summary>
        Manual,
    }
}
