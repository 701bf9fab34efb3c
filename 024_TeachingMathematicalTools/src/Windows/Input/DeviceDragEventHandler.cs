namespace Teaching.MathematicalTools.Windows.Input
{
    /// <summary>
    /// Represents a method giving support to drag events.
    /// </summary>
    /// <param name="sender">
    /// The element to which the event is being sent to.
    /// </param>
    /// <param name="e">
    /// Arguments containing information about the dragging application.
    /// </param>
    public delegate void DeviceDragEventHandler(object sender, DeviceDragEventArgs e);
}
