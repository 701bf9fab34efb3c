/*
 * Routed event arguments that carry one value of any type, which handlers can read or replace.
 */
using System.Windows;

namespace JalleRen.Core
{
    public class CustomRoutedEventArgs<T> : RoutedEventArgs
    {
        public CustomRoutedEventArgs(T value)
        {
            this.Value = value;
        }

        public T Value
        {
            get; set;
        }

    }
}
