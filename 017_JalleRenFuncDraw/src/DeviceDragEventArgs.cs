/*
 * Carries one drag step: the base constructor classifies the raw input, this class adds the
 * horizontal and vertical change passed in, and code inside the assembly fills the old and new
 * positions through the internal setters.
 */
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    public class DeviceDragEventArgs : DeviceEventArgs
    {
        public DeviceDragEventArgs(InputEventArgs originalArgs, double horizontalChange, double verticalChange)
            : base(originalArgs)
        {
            this.HorizontalChange = horizontalChange;
            this.VerticalChange = verticalChange;
        }

        public double HorizontalChange { get; private set; }

        public double VerticalChange { get; private set; }

        public Point OldPosition { [UsedImplicitly] get; internal set; }

        public Point NewPosition { get; internal set; }
    }
}
