/*
 * Wraps a mouse, stylus or touch InputEventArgs in one routed-event args type. The constructor
 * classifies the input and records its device id, device, kind and pressed state, and GetPosition
 * later casts the stored args back by that kind to read a position. The explicit operator lets
 * handlers write (DeviceEventArgs)e, and each such cast builds a new wrapper.
 */
using System.Windows;
using System.Windows.Input;
using BaseCore.Enums;

namespace MathematicalTools.Windows.Input
{
    public class DeviceEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// This fixed id is given to every mouse input, because the mouse args carry no device id
        /// of their own.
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
        /// Classifies by runtime type, testing the mouse first. Args of any other type leave id,
        /// device, kind and state at their defaults and set only OrignalArgs.
        /// </summary>
        internal DeviceEventArgs(InputEventArgs originalArgs)
        {
            if (originalArgs is MouseEventArgs args)
            {
                this.DeviceId = MouseDeviceId;
                this.Device = args.MouseDevice;
                DeviceType = DeviceType.鼠标;
                // The state follows the left button only: it is DeviceState.按下 when the left
                // button is pressed and DeviceState.抬起 otherwise, whatever the other buttons do.
                DeviceState = args.LeftButton == MouseButtonState.Pressed ? DeviceState.按下 : DeviceState.抬起;
            }
            else if (originalArgs is StylusEventArgs stylusEventArgs)
            {
                DeviceId = stylusEventArgs.StylusDevice.Id;
                Device = stylusEventArgs.StylusDevice;
                DeviceType = DeviceType.笔;
                // Stylus input is always recorded as DeviceState.按下, whatever the stylus is doing.
                DeviceState = DeviceState.按下;
            }
            else if (originalArgs is TouchEventArgs touchEventArgs)
            {
                DeviceId = touchEventArgs.TouchDevice.Id;
                Device = touchEventArgs.TouchDevice;
                // Touch input is also always recorded as DeviceState.按下.
                DeviceType = DeviceType.触摸;
                DeviceState = DeviceState.按下;
            }

            this.OrignalArgs = originalArgs;
        }

        public Point GetPosition(IInputElement relativElement)
        {
            // The branch is chosen by the kind set in the constructor, so each cast matches the
            // type of the stored args.
            if (DeviceType == DeviceType.鼠标)
            {
                return ((MouseEventArgs)this.OrignalArgs).GetPosition(relativElement);
            }
            else if (DeviceType == DeviceType.笔)
            {
                return ((StylusEventArgs)this.OrignalArgs).GetPosition(relativElement);
            }
            else
            {
                // Touch has no direct GetPosition, so the position is read from a touch point
                // taken relative to the element.
                var touchEventArgs = (TouchEventArgs)this.OrignalArgs;
                return touchEventArgs.GetTouchPoint(relativElement).Position;
            }
        }
    }
}
