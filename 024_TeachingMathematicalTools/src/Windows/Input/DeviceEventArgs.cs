/*
 * Wraps a mouse, stylus or touch input event in one routed-event argument that carries a device
 * type, id, device object, pressed state and the original args. The constructor classifies the
 * event once. GetPosition later switches on that classification to call the matching position
 * method on the original args, so the two must stay in step.
 */
namespace Teaching.MathematicalTools.Windows.Input
{
    using System.Windows;
    using System.Windows.Input;
    using JalleRen.Core.Enums;

    public class DeviceEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Mouse has no per-device id here, so every mouse event gets -1, while stylus and touch
        /// take their own device's Id.
        /// </summary>
        private const int MouseDeviceId = -1;
        public DeviceType DeviceType { get; private set; }

        public int DeviceId { get; private set; }

        public InputDevice Device { get; private set; }

        public InputEventArgs OrignalArgs { get; private set; }
        
        public DeviceState DeviceState { get; private set; }
        
        /// <summary>
        /// The cast builds a new wrapper each time; it does not reinterpret the original object.
        /// </summary>
        public static explicit operator DeviceEventArgs(InputEventArgs e)
        {
            return new DeviceEventArgs(e);
        }
        
        /// <summary>
        /// Args of any other input type match no branch and keep the defaults: DeviceId 0 and
        /// Device null.
        /// </summary>
        internal DeviceEventArgs(InputEventArgs originalArgs)
        {
            if (originalArgs is MouseEventArgs mouseEventArgs)
            {
                DeviceId = MouseDeviceId;
                Device = mouseEventArgs.MouseDevice;
                DeviceType = DeviceType.Mouse;
                // For mouse, only the left button counts as pressed. Other buttons report Released.
                DeviceState = mouseEventArgs.LeftButton == MouseButtonState.Pressed ? DeviceState.Pressed : DeviceState.Released;
            }
            else if (originalArgs is StylusEventArgs stylusEventArgs)
            {
                DeviceId = stylusEventArgs.StylusDevice.Id;
                Device = stylusEventArgs.StylusDevice;
                DeviceType = DeviceType.Stylus;
                DeviceState = DeviceState.Pressed;
            }
            else if (originalArgs is TouchEventArgs touchEventArgs)
            {
                DeviceId = touchEventArgs.TouchDevice.Id;
                Device = touchEventArgs.TouchDevice;
                DeviceType = DeviceType.Touch;
                DeviceState = DeviceState.Pressed;
            }

            this.OrignalArgs = originalArgs;
        }

        public Point GetPosition(IInputElement relativElement)
        {
            if (DeviceType == DeviceType.Mouse)
            {
                return ((MouseEventArgs)OrignalArgs).GetPosition(relativElement);
            }

            if (DeviceType == DeviceType.Stylus)
            {
                return ((StylusEventArgs)OrignalArgs).GetPosition(relativElement);
            }
            // Anything not classed as mouse or stylus is cast to TouchEventArgs here.
            return ((TouchEventArgs)OrignalArgs).GetTouchPoint(relativElement).Position;
        }
    }
}
