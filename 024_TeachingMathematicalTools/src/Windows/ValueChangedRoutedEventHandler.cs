using System.Windows;

namespace Teaching.MathematicalTools.Windows
{
    /// <summary>
    /// Represents a delegate handling the value changed routed events.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the value to compare between the new value and the value it had.
    /// </typeparam>
    /// <param name="sender">
    /// The object which triggered the routed event, as defined
    /// in <see cref="RoutedEventArgs.Source" />.
    /// </param>
    /// <param name="e">
    /// The routed event arguments related to the value change.
    /// </param>
    public delegate void ValueChangedRoutedEventHandler<T>(object sender, ValueChangedRoutedEventArgs<T> e);
}   
