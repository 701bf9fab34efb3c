/*
 * Wraps a raw mouse, stylus or touch input argument as one routed argument type. The constructor
 * tests the runtime type in mouse, stylus, touch order and records the device, an id and a pressed
 * state. GetPosition later relies on the recorded DeviceType to cast OrignalArgs back to the
 * matching WPF type. The explicit conversion lets handlers write (DeviceEventArgs)e instead of
 * calling the internal constructor.
 */
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    public class DeviceEventArgs : RoutedEventArgs
    {
        #region Constants Fields

        /// <summary>
        /// Mouse events get this one fixed id, since no id is read from the mouse device.
        /// </summary>
        private const int MouseDeviceId = -1;

        #endregion Constants Fields

        #region Public Propertys

        public VirtualDeviceType VirtualType { get; set; }

        #endregion Public Propertys

        #region Constructor

        internal DeviceEventArgs(InputEventArgs originalArgs)
        {
            var mouseArgs = originalArgs as MouseEventArgs;
            if (mouseArgs != null)
            {
                DeviceId = MouseDeviceId;
                Device = mouseArgs.MouseDevice;

                DeviceType = DeviceType.Mouse;
                // Only the left button counts, so a right-button-only press gives Released; stylus
                // and touch are set to Pressed whatever their state.
                DeviceState = mouseArgs.LeftButton == MouseButtonState.Pressed ? DeviceState.Pressed : DeviceState.Released;
            }
            else
            {
                var stylusArgs = originalArgs as StylusEventArgs;
                if (stylusArgs != null)
                {
                    DeviceId = stylusArgs.StylusDevice.Id;
                    Device = stylusArgs.StylusDevice;
                    DeviceType = DeviceType.Stylus;
                    DeviceState = DeviceState.Pressed;
                }
                else
                {
                    // An argument of none of the three types leaves DeviceType, DeviceId and
                    // Device at their default values, and only OrignalArgs is set.
                    var touchEventArgs = originalArgs as TouchEventArgs;
                    if (touchEventArgs != null)
                    {
                        DeviceId = touchEventArgs.TouchDevice.Id;
                        Device = touchEventArgs.TouchDevice;
                        DeviceType = DeviceType.Touch;
                        DeviceState = DeviceState.Pressed;
                    }
                }
            }

            OrignalArgs = originalArgs;
        }

        #endregion Constructor

        #region Public Methods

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
            // Every DeviceType other than Mouse and Stylus falls through to this touch path, which
            // reads the touch point's position relative to the element.
            return ((TouchEventArgs)OrignalArgs).GetTouchPoint(relativElement).Position;
        }

        #endregion Public Methods

        #region Public Properties

        public DeviceType DeviceType { get; private set; }

        public int DeviceId { get; private set; }

        public InputDevice Device { get; private set; }

        public InputEventArgs OrignalArgs { get; private set; }

        public DeviceState DeviceState { [UsedImplicitly] get; private set; }

        #endregion Public Properties

        #region Conversions

        /// <summary>
        /// A null argument passes all three type tests as a miss, so it gives an instance with
        /// default values and a null OrignalArgs rather than throwing.
        /// </summary>
        public static explicit operator DeviceEventArgs(InputEventArgs e)
        {
            return new DeviceEventArgs(e);
        }

        #endregion Conversions
    }
}
