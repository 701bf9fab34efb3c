namespace Teaching.MathematicalTools.Windows
{
    /// <summary>
    /// Represents a delegate handling the value changed events.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the value to compare between the new value and the value it had.
    /// </typeparam>
    /// <param name="sender">
    /// The object which triggered the event.
    /// </param>
    /// <param name="e">
    /// The arguments related to the value change.
    /// </param>
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangeEventArgs<T> e);
}
