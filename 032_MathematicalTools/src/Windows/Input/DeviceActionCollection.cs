/*
 * Observable list of DeviceAction items that exposes a getter-only AssociatedObject.
 */
using System.Windows;
using System.Collections.ObjectModel;
namespace MathematicalTools.Windows.Input
{
    public sealed class DeviceActionCollection : ObservableCollection<DeviceAction>
    {
        public DependencyObject AssociatedObject { get; }
    }
}
