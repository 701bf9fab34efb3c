/*
 * Routed event arguments that carry one value of any type T, set at construction and changeable
 * afterward.
 */
using System.Windows;

namespace Teaching.Core
{
    public class CustomRoutedEventArgs<T> : RoutedEventArgs 
    {
        public T Value { get; set; }

        public CustomRoutedEventArgs(T value)
        {
            this.Value = value;
        }
    }
}
