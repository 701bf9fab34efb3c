/*
 * Routed event arguments that carry one strongly typed value along with the usual routing data.
 */
using System.Windows;

namespace Lecture.Core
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
