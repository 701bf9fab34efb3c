/*
 * Routed and plain event arguments that carry the old and new value of a change, for any value
 * type T.
 */
using System;
using System.Windows;

namespace JalleRen.MathematicalTools.Windows
{
    public class ValueChangedRoutedEventArgs<T> : RoutedEventArgs
    {
        public T OldValue { get; private set; }

        public T NewValue { get; private set; }

        public ValueChangedRoutedEventArgs(RoutedEvent routedEvent, T oldValue, T newValue)
            : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }


        public ValueChangedRoutedEventArgs(RoutedEvent routedEvent, T oldValue, T newValue, Object source)
            : base(routedEvent, source)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }


        /// <summary>
        /// Calls the handler directly as a ValueChangedRoutedEventHandler&lt;T&gt;. A handler of
        /// any other delegate type makes this cast throw InvalidCastException.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, Object genericTarget)
        {
            ((ValueChangedRoutedEventHandler<T>)genericHandler)(genericTarget, this);
        }


    }

    /// <summary>
    /// Plain EventArgs counterpart for ordinary CLR events, with no routing.
    /// </summary>
    public class ValueChangeEventArgs<T> : EventArgs
    {
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }

        public ValueChangeEventArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }
}
