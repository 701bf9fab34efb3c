/*
 * Holds DeviceAction items in an ObservableCollection, so adding or removing one notifies
 * listeners of the change.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Teaching.MathematicalTools.Windows.Input
{
    public sealed class DeviceActionCollection : ObservableCollection<DeviceAction>
    {
        public DependencyObject AssociatedObject { get; }

        public DeviceActionCollection()
        {
        }
    }
}
