namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Represents the method that will handle a device drag event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="DeviceDragEventArgs" /> that contains the event data.</param>
    public delegate void DeviceDragEventHandler(object sender, DeviceDragEventArgs e);
}
