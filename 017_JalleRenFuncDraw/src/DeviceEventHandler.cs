namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Represents the method that will handle FunctionDrawEvent
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="DeviceEventArgs" /> that contains the event data.</param>
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
