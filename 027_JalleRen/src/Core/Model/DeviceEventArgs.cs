/*
 * Wraps WPF mouse, stylus and touch input args in one routed event type so handlers can treat the
 * three devices alike. The constructor records device kind, id, timestamp and press state.
 * GetPosition dispatches back to the original args according to the recorded kind.
 */
using System.Windows;
using System.Windows.Input;
using JalleRen.Core.Enums;
using Point = System.Windows.Point;

namespace JalleRen.Core.Model
{
    public class DeviceEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Mouse args carry no device id, so every mouse event shares this fixed value.
        /// </summary>
        private const int MouseDeviceId = -1;

        public DeviceType DeviceType { get; private set; }
        public int DeviceId { get; private set; }
        public int Timestamp { get; private set; }
        public InputDevice Device { get; private set; }
        public InputEventArgs OrignalArgs { get; private set; }
        public DeviceState DeviceState { get; private set; }
        public VirtualDeviceType VirtualType;
        /// <summary>
        /// Explicit cast that only calls the constructor below.
        /// </summary>
        public static explicit operator DeviceEventArgs(InputEventArgs e)
        {
            return new DeviceEventArgs(e);
        }
        public DeviceEventArgs(InputEventArgs originalArgs)
        {
            // Input args of any other kind leave DeviceType at its default, Device null and
            // DeviceId 0; only Timestamp and OrignalArgs are set.
            if (originalArgs is MouseEventArgs mouseArgs)
            {
                DeviceId = MouseDeviceId;
                Device = mouseArgs.MouseDevice;
                DeviceType = DeviceType.Mouse;
                // A pressed left button gives (DeviceState)1 and anything else gives 0, while
                // stylus and touch are always recorded as Pressed.
                DeviceState = (DeviceState)(mouseArgs.LeftButton == MouseButtonState.Pressed ? 1 : 0);
            }
            else if (originalArgs is StylusEventArgs stylusArgs)
            {
                DeviceId = stylusArgs.StylusDevice.Id;
                Device = stylusArgs.StylusDevice;
                DeviceType = DeviceType.Stylus;
                DeviceState = DeviceState.Pressed;
            }
            else if (originalArgs is TouchEventArgs touchArgs)
            {
                DeviceId = touchArgs.TouchDevice.Id;
                Device = touchArgs.TouchDevice;
                DeviceType = DeviceType.Touch;
                DeviceState = DeviceState.Pressed;
            }
            Timestamp = originalArgs.Timestamp;
            OrignalArgs = originalArgs;
        }

        public Point GetPosition(IInputElement element)
        {
            // Each cast matches the args type that set DeviceType in the constructor; an
            // unrecognised kind returns the point (0,0).
            switch (DeviceType)
            {
                case DeviceType.Mouse:
                    return ((MouseEventArgs)OrignalArgs).GetPosition(element);
                case DeviceType.Stylus:
                    return ((StylusEventArgs)OrignalArgs).GetPosition(element);
                case DeviceType.Touch:
                    return ((TouchEventArgs)OrignalArgs).GetTouchPoint(element).Position;
                default:
                    return default(Point);
            }
        }

    }
}
