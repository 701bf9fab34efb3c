/*
 * Event data holding a value's old and new state, set once in the constructor and read-only
 * outside it.
 */
using System;

namespace JalleRen.FuncDraw
{
    public class ValueChangeEventArgs<T> : EventArgs
    {
        public ValueChangeEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }
        /// <summary>
        /// 新值
        /// </summary>
        public T NewValue { get; private set; }
    }
}
