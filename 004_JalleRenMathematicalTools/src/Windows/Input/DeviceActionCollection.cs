/*
 * Observable list of device actions that also exposes a read-only associated object through a
 * getter.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace JalleRen.MathematicalTools.Windows.Input
{
    public sealed class DeviceActionCollection : ObservableCollection<DeviceAction>
    {
        private readonly DependencyObject _associatedObject;

        public DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }
    }
}
