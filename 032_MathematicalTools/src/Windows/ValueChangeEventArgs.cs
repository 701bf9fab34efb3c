/*
 * Plain event args carrying an old and a new value of type T, both fixed at construction.
 */
using System;

namespace MathematicalTools.Windows
{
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
