using Teaching.Core.Enums;
using System.Windows;
using System.Windows.Input;

namespace Teaching.Core.Model
{
    /// <summary>
    /// Represents a form of the event data for the IIntuiMove-specific events.
    /// </summary>
    public class DeviceEventArgs : RoutedEventArgs
    {
        const int MouseDeviceId = -1;

        public VirtualDeviceType VirtualType;

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        public DeviceType DeviceType { get; private set; }

        /// <summary>
        /// Gets the device ID (-1 for the mouse)
        /// </summary>
        public int DeviceId { get; private set; }

        /// <summary>
        /// Gets the timestamp
        /// </summary>
        public int Timestamp { get; private set; }
        /// <summary>
        /// Gets the input device rasing an event
        /// </summary>
        public InputDevice Device { get; private set; }

        /// <summary>
        /// Gets the original instance of the event sent from .NET and is converted into IIntuiMove event.
        /// </summary>
        public InputEventArgs OrignalArgs { get; private set; }

        /// <summary>
        /// Gets the state of the device.
        /// If the device is Mouse, the state follows the left button.
        /// </summary>
        public DeviceState DeviceState { get; private set; }

        public static explicit operator DeviceEventArgs(InputEventArgs e)
        {
            return new DeviceEventArgs(e);
        }

        /// <summary>
        /// Initialize an instance of DeviceEventArgs.
        /// </summary>
        /// <param name="originalArgs">The original IIntuiMove-specific InputEventArgs instance.</param>
        public DeviceEventArgs(InputEventArgs originalArgs)
        {
            // Mouse, stylus and touch are tested in that order. Stylus and touch always report
            // Pressed. Any other args leave DeviceType and DeviceState at their defaults and
            // Device null.
            MouseEventArgs mouseEventArgs = originalArgs as MouseEventArgs;
            if (mouseEventArgs != null)
            {
                // The mouse uses the fixed id -1, so it cannot collide with stylus or touch device
                // ids, which are taken from WPF.
                DeviceId = MouseDeviceId;
                Device = mouseEventArgs.MouseDevice;
                DeviceType = DeviceType.Mouse;
                DeviceState = mouseEventArgs.LeftButton == MouseButtonState.Pressed ?
                                                DeviceState.Pressed : DeviceState.Released;
            }
            else
            {
                StylusEventArgs stylusEventArgs = originalArgs as StylusEventArgs;
                if (stylusEventArgs != null)
                {
                    DeviceId = stylusEventArgs.StylusDevice.Id;
                    Device = stylusEventArgs.StylusDevice;
                    DeviceType = DeviceType.Stylus;
                    DeviceState = DeviceState.Pressed;
                }
                else
                {
                    TouchEventArgs touchEventArgs = originalArgs as TouchEventArgs;
                    if (touchEventArgs != null)
                    {
                        DeviceId = touchEventArgs.TouchDevice.Id;
                        Device = touchEventArgs.TouchDevice;
                        DeviceType = DeviceType.Touch;
                        DeviceState = DeviceState.Pressed;
                    }
                }
            }

            // The timestamp and original args are kept for every input type, including
            // unrecognised ones.
            this.Timestamp = originalArgs.Timestamp;
            this.OrignalArgs = originalArgs;
        }

        public Point GetPosition(IInputElement element)
        {
            switch (DeviceType)
            {
                case DeviceType.Mouse:
                    // The casts are safe only because DeviceType was set from the matching type
                    // test in the constructor.
                    return ((MouseEventArgs)OrignalArgs).GetPosition(element);
                case DeviceType.Stylus:
                    return ((StylusEventArgs)OrignalArgs).GetPosition(element);
                case DeviceType.Touch:
                    return ((TouchEventArgs)OrignalArgs).GetTouchPoint(element).Position;
                default:
                    // Unrecognised input types give (0,0).
                    return new Point();

            }
        }
    }
}
