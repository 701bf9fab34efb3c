/*
 * Wraps mouse, stylus or touch input arguments in one routed-event argument type. It records the
 * device kind, its id, the device object and whether the device counts as pressed. Either the
 * explicit cast or the internal constructor builds it, and GetPosition forwards to the position
 * method of the original arguments it keeps.
 */
using System.Windows;
using System.Windows.Input;
using JalleRen.Core.Enums;

namespace JalleRen.MathematicalTools.Windows.Input
{
    public class DeviceEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Mouse arguments carry no device id, so every mouse event gets this fixed value, which
        /// differs from 0.
        /// </summary>
        private const int MouseDeviceId = -1;

        public DeviceType DeviceType { get; private set; }

        public int DeviceId { get; private set; }

        public InputDevice Device { get; private set; }

        public InputEventArgs OrignalArgs { get; private set; }

        public DeviceState DeviceState { get; private set; }

        public static explicit operator DeviceEventArgs(InputEventArgs e)
        {
            return new DeviceEventArgs(e);
        }

        /// <summary>
        /// Argument types are tried in the order mouse, stylus, touch. For any other type only
        /// OrignalArgs is set, and the other properties keep their defaults.
        /// </summary>
        internal DeviceEventArgs(InputEventArgs originalArgs)
        {
            var args = originalArgs as MouseEventArgs;
            if (args != null)
            {
                DeviceId = MouseDeviceId;
                Device = args.MouseDevice;
                DeviceType = DeviceType.Mouse;
                // A mouse counts as pressed only while its left button is down. Stylus and touch
                // always count as pressed.
                DeviceState = args.LeftButton == MouseButtonState.Pressed ? DeviceState.Pressed : DeviceState.None;
            }
            else
            {
                var eventArgs = originalArgs as StylusEventArgs;
                if (eventArgs != null)
                {
                    DeviceId = eventArgs.StylusDevice.Id;
                    Device = eventArgs.StylusDevice;
                    DeviceType = DeviceType.Stylus;
                    DeviceState = DeviceState.Pressed;
                }
                else
                {
                    var e = originalArgs as TouchEventArgs;
                    if (e != null)
                    {
                        DeviceId = e.TouchDevice.Id;
                        Device = e.TouchDevice;
                        DeviceType = DeviceType.Touch;
                        DeviceState = DeviceState.Pressed;
                    }
                }
            }

            OrignalArgs = originalArgs;
        }

        /// <summary>
        /// Any device type other than Mouse or Stylus is treated as touch, so the original
        /// arguments must then be TouchEventArgs or the cast throws.
        /// </summary>
        public Point GetPosition(IInputElement relativElement)
        {
            if (DeviceType == DeviceType.Mouse)
            {
                return ((MouseEventArgs)OrignalArgs).GetPosition(relativElement);
            }
            else if (DeviceType == DeviceType.Stylus)
            {
                return ((StylusEventArgs)OrignalArgs).GetPosition(relativElement);
            }
            else
            {
                return ((TouchEventArgs)OrignalArgs).GetTouchPoint(relativElement).Position;
            }
        }
    }
}
