namespace JalleRen.FuncDraw
{
    /// <summary>
    ///  Representing a device button.
    /// </summary>
    public enum DeviceButton
    {
        None,
        /// <summary>
        /// Names that share a value are aliases, so Normal, LeftButton and Stylus compare equal.
        /// </summary>
        Normal = 1,
        LeftButton = 1,
        Stylus = 1,
        Context = 2,
        RightButton = 2,
        StylusBarrel = 2,
        Eraser = 3,
    }
}
