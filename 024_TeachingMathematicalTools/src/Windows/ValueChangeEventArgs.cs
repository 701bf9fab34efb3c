namespace Teaching.MathematicalTools.Windows
{
    using System;

    /// <summary>
    /// 包含一个数值变更事件的数据。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ValueChangeEventArgs<T> : EventArgs
    {
        /// <summary>
        /// 实例化一个 <see cref="ValueChangeEventArgs&lt;T&gt;"/> 类型对象。
        /// </summary>
        /// <param name="oldValue">改变前的值。</param>
        /// <param name="newValue">改变后的值。</param>
        public ValueChangeEventArgs(T oldValue, T newValue)
        {
            // Both values are set once here and are read-only to callers afterwards.
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// 获取改变之前的值。
        /// </summary>
        public T OldValue { get; private set; }

        /// <summary>
        /// 获取改变之后的值。
        /// </summary>
        public T NewValue { get; private set; }
    }
}
