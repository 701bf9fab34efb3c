/*
 * Relays the five WPF manipulation events of one element as device-wrapped events. The constructor
 * subscribes at once; Attach detaches first, so repeated calls leave one handler per event, and
 * Detach removes all five. Each handler wraps the raw argument, lets OnRaising mark it LostCapture
 * when CanRespond returns false, then raises the matching public event with the original sender.
 */
using System;
using JetBrains.Annotations;
using System.Windows;
using System.Windows.Input;
using JalleRen.Core.Extensions;

namespace JalleRen.FuncDraw
{
    [PublicAPI]
    public class DeviceManipulationInputSource
    {
        #region Constructors

        public DeviceManipulationInputSource(UIElement target)
        {
            if (target == null)
            {
                // Failing here matters because Attach and Detach use Target without checking it.
                throw new ArgumentNullException(nameof(target));
            }
            Target = target;
            Attach();
        }

        #endregion Constructors

        #region Events

        public event EventHandler<DeviceManipulationStartedEventArgs> ManipulationStarted;

        public event EventHandler<DeviceManipulationInertiaStartingEventArgs> ManipulationInertiaStarting;

        public event EventHandler<DeviceManipulationStartingEventArgs> ManipulationStarting;

        public event EventHandler<DeviceManipulationDeltaEventArgs> ManipulationDelta;

        public event EventHandler<DeviceManipulationCompletedEventArgs> ManipulationCompleted;

        #endregion Events

        #region Properties

        public UIElement Target { get; }

        #endregion Properties

        #region Methods

        public void Attach()
        {
            var element = Target;

            // Removing first keeps a single subscription per event; without it, calling Attach
            // twice would deliver each event to these handlers twice.
            Detach();
            
            element.ManipulationStarted += OnManipulationStarted;
            element.ManipulationInertiaStarting += OnManipulationInertiaStarting;
            element.ManipulationStarting += OnManipulationStarting;
            element.ManipulationDelta += OnManipulationDelta;
            element.ManipulationCompleted += OnManipulationCompleted;
        }



        public void Detach()
        {
            var element = Target;

            // Removing a handler that was never added does nothing, so Detach may run before
            // Attach or more than once.
            element.ManipulationStarted -= OnManipulationStarted;
            element.ManipulationInertiaStarting -= OnManipulationInertiaStarting;
            element.ManipulationStarting -= OnManipulationStarting;
            element.ManipulationDelta -= OnManipulationDelta;
            element.ManipulationCompleted -= OnManipulationCompleted;
        }

        private bool CanRespond()
        {
            // Returns true, so OnRaising leaves VirtualType unchanged.
            return true;
        }

        private void OnRaising(DeviceManipulationEventArgs e)
        {
            if (!CanRespond())
            {
                // Subscribers still receive the event; they see LostCapture in VirtualType and
                // decide what to do with it.
                e.VirtualType = VirtualDeviceType.LostCapture;
            }
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            var args = new DeviceManipulationCompletedEventArgs(e);
            OnRaising(args);
            // The sender forwarded is the one WPF passed, the target element, not this source
            // object.
            ManipulationCompleted?.Invoke(sender, args);
        }



        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            var args = new DeviceManipulationDeltaEventArgs(e);
            OnRaising(args);
            ManipulationDelta?.Invoke(sender, args);
        }

        private void OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            var args = new DeviceManipulationStartingEventArgs(e);
            OnRaising(args);
            ManipulationStarting?.Invoke(sender, args);
        }

        private void OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            var args = new DeviceManipulationInertiaStartingEventArgs(e);
            OnRaising(args);
            ManipulationInertiaStarting?.Invoke(sender, args);
        }

        private void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            var args = new DeviceManipulationStartedEventArgs(e);
            OnRaising(args);
            ManipulationStarted?.Invoke(sender, args);
        }

        #endregion Methods
    }
}
