namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Represents an enumeration of different touch device type.
    /// </summary>       
    public enum DeviceType
    {
        /// <summary>
        /// Mouse device type.
        /// </summary>
        Mouse,

        /// <summary>
        /// Stylus device type.
        /// </summary>
        Stylus,

        /// <summary>
        /// Touch device type.
        /// </summary>
        Touch,
    }
}
