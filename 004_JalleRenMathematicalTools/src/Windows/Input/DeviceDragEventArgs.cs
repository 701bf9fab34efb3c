using System.Windows;
using System.Windows.Input;

namespace JalleRen.MathematicalTools.Windows.Input
{
    /// <summary>
    /// Drag event data. The horizontal and vertical changes are the offset from the position stored
    /// when the drag started, not from the previous move.
    /// </summary>
    public class DeviceDragEventArgs : DeviceEventArgs
    {
        /// <summary>
        /// The start and completed events pass 0.0 for both changes, and pass the same point as the
        /// old and new positions.
        /// </summary>
        public DeviceDragEventArgs(InputEventArgs originalArgs, double horizontalChange, double verticalChange)
            : base(originalArgs)
        {
            HorizontalChange = horizontalChange;
            VerticalChange = verticalChange;
        }


        /// <summary>Gets horizontal change of the pointer</summary>
        public double HorizontalChange { get; private set; }

        /// <summary>Gets vertical change of the pointer</summary>
        public double VerticalChange { get; private set; }

        /// <summary>Gets the (X, Y) coordinates of the old position relative to the screen.</summary>
        public Point OldPosition { get; internal set; }

        /// <summary>Gets the (X, Y) coordinates of the new position relative to the screen.</summary>
        public Point NewPosition { get; internal set; }
    }
}
