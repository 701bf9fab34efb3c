/*
 * Wraps each WPF manipulation event argument in a type that adds a settable VirtualType. The
 * generic layer keeps the raw argument in the non-generic base and re-exposes it typed, and there
 * is one subclass per manipulation stage, so handlers get the concrete WPF argument without
 * casting.
 */
using System.Windows.Input;

namespace JalleRen.FuncDraw
{
    public class DeviceManipulationEventArgs
    {
        public DeviceManipulationEventArgs(InputEventArgs args)
        {
            OriginEventArgs = args;
        }

        /// <summary>
        /// Stays at its default unless a source changes it; DeviceManipulationInputSource sets
        /// LostCapture here when it declines to respond.
        /// </summary>
        public VirtualDeviceType VirtualType { get; set; }

        public InputEventArgs OriginEventArgs { get; set; }
    }

    public class DeviceManipulationEventArgs<T> : DeviceManipulationEventArgs where T : InputEventArgs
    {
        /// <summary>
        /// Accepts any InputEventArgs; the match against T is checked only when OriginEventArgs is
        /// read through this class.
        /// </summary>
        public DeviceManipulationEventArgs(InputEventArgs args) : base(args)
        {
        }

        /// <summary>
        /// Hides the base property with a typed view of the same storage; the getter casts, so a
        /// value of another type set through the base property throws InvalidCastException when
        /// read here.
        /// </summary>
        public new T OriginEventArgs
        {
            get => (T)base.OriginEventArgs;
            set => base.OriginEventArgs = value;
        }
    }

    public class DeviceManipulationStartedEventArgs : DeviceManipulationEventArgs<ManipulationStartedEventArgs>
    {
        public DeviceManipulationStartedEventArgs(ManipulationStartedEventArgs args) : base(args)
        {
        }
    }

    public class DeviceManipulationCompletedEventArgs : DeviceManipulationEventArgs<ManipulationCompletedEventArgs>
    {
        public DeviceManipulationCompletedEventArgs(ManipulationCompletedEventArgs args) : base(args)
        {
        }
    }

    public class DeviceManipulationDeltaEventArgs : DeviceManipulationEventArgs<ManipulationDeltaEventArgs>
    {
        public DeviceManipulationDeltaEventArgs(ManipulationDeltaEventArgs args) : base(args)
        {
        }
    }

    public class DeviceManipulationInertiaStartingEventArgs : DeviceManipulationEventArgs<ManipulationInertiaStartingEventArgs>
    {
        public DeviceManipulationInertiaStartingEventArgs(ManipulationInertiaStartingEventArgs args) : base(args)
        {
        }
    }

    public class DeviceManipulationStartingEventArgs : DeviceManipulationEventArgs<ManipulationStartingEventArgs>
    {
        public DeviceManipulationStartingEventArgs(ManipulationStartingEventArgs args) : base(args)
        {
        }
    }
}
