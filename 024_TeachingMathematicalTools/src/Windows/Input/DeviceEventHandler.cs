namespace Teaching.MathematicalTools.Windows.Input
{
    /// <summary>
    /// Represents a method giving support to common mouse and stylus events
    /// (Click, MouseIn, MouseOut, MouseDown, and so on).
    /// </summary>
    /// <param name="sender">
    /// The element to which the event is to be passed.
    /// </param>
    /// <param name="e">
    /// The arguments passed for the current event.
    /// </param>
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
