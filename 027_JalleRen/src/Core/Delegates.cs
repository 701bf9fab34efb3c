using JalleRen.Core.Model;
using JalleRen.Core.Native;

namespace JalleRen.Core
{
    #region 事件

    /// <summary>
    ///     自定义路由事件处理委托
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void CustomRoutedEventHandler<T>(object sender, CustomRoutedEventArgs<T> args);
    #endregion
}
