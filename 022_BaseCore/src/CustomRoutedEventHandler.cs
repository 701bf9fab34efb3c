namespace BaseCore
{
    /// <summary>
    /// 自定义路由事件处理委托
    /// </summary>
    public delegate void CustomRoutedEventHandler<T>(object sender, CustomRoutedEventArgs<T> args);
}
