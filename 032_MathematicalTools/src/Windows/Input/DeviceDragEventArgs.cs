/*
 * Device event args for one drag step. The horizontal and vertical change are fixed by the
 * constructor, and the old and new positions are set only inside this assembly.
 */
using System.Windows;
using System.Windows.Input;

namespace MathematicalTools.Windows.Input
{
    public class DeviceDragEventArgs : DeviceEventArgs
    {
        public DeviceDragEventArgs(InputEventArgs originalArgs, double horizontalChange, double verticalChange) : base(originalArgs)
        {
            this.HorizontalChange = horizontalChange;
            this.VerticalChange = verticalChange;
        }
        public double HorizontalChange { get; private set; }

        public double VerticalChange { get; private set; }

        /// <summary>
        /// The internal setters let the drag code fill in positions through an object initializer.
        /// </summary>
        public Point OldPosition { get; internal set; }

        public Point NewPosition { get; internal set; }
    }
}
