/*
 * Routed event arguments carrying a single typed value, settable after construction.
 */
using System.Windows;

namespace BaseCore
{
    public class CustomRoutedEventArgs<T> : RoutedEventArgs
    {
        public T Value { get; set; }

        public CustomRoutedEventArgs(T value)
        {
            Value = value;
        }
    }
}
