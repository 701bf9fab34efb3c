/*
 * Routed event data carrying an old and a new value of type T, with handlers invoked through a
 * typed delegate.
 */
using System;
using System.Windows;

namespace Teaching.MathematicalTools.Windows
{
    
    public class ValueChangedRoutedEventArgs<T> : RoutedEventArgs
    {
        public T OldValue { get; private set; }

        public T NewValue { get; private set; }

        public ValueChangedRoutedEventArgs(RoutedEvent routedEvent, T oldValue, T newValue) : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        public ValueChangedRoutedEventArgs(RoutedEvent routedEvent, T oldValue, T newValue, object source) : base(routedEvent, source)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Every handler registered for the event must be a
        /// ValueChangedRoutedEventHandler&lt;T&gt;; any other delegate type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            var handler = (ValueChangedRoutedEventHandler<T>)genericHandler;
            handler(genericTarget, this);
        }
    }
}   
