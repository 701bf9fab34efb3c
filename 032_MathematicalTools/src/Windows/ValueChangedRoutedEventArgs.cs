/*
 * Routed event args carrying an old and a new value of type T, with an optional source.
 */
using System;
using System.Windows;

namespace MathematicalTools.Windows
{
    public class ValueChangedRoutedEventArgs<T> : RoutedEventArgs
    {
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
        public ValueChangedRoutedEventArgs(RoutedEvent routedEvent, T oldValue, T newValue) : base(routedEvent)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public ValueChangedRoutedEventArgs(RoutedEvent routedEvent, T oldValue, T newValue, object source) : base(routedEvent, source)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// The override lets WPF call the handler through its typed delegate instead of a
        /// late-bound invoke. The cast throws InvalidCastException if a handler of another delegate
        /// type is registered for the event.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            var valueChangedRoutedEventHandler = (ValueChangedRoutedEventHandler<T>)genericHandler;
            valueChangedRoutedEventHandler(genericTarget, this);
        }
    }
}
