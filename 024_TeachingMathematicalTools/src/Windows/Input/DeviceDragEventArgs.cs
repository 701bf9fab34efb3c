/*
 * Drag event data: the pointer's device details, the horizontal and vertical change, and the old
 * and new positions. Only this assembly can set the positions.
 */
using System.Windows;
using System.Windows.Input;

namespace Teaching.MathematicalTools.Windows.Input
{
    public class DeviceDragEventArgs : DeviceEventArgs
    {
        public DeviceDragEventArgs(InputEventArgs originalArgs, double horizontalChange, double verticalChange) : base(originalArgs)
        {
            HorizontalChange = horizontalChange;
            VerticalChange = verticalChange;
        }

        public double HorizontalChange { get; private set; }

        public double VerticalChange { get; private set; }

        public Point OldPosition { get; internal set; }

        public Point NewPosition { get; internal set; }
    }
}
