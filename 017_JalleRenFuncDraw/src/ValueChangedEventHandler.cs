namespace JalleRen.FuncDraw
{
    /// <summary>
    /// The value changed Routed Event handler.
    /// </summary>
    /// <param name="sender">The source.</param>
    /// <param name="e">The data of the event.</param>
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangeEventArgs<T> e);
}
