/*
 * An observable list of DeviceAction items that keeps each item attached to the collection's owner
 * while the item is in the list. Items are attached after insertion and detached before removal or
 * clearing. A replacement detaches the old item and attaches the new one before the base class
 * stores it and raises the change notice.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace JalleRen.FuncDraw
{
    public sealed class DeviceActionCollection : ObservableCollection<DeviceAction>
    {
        public DependencyObject AssociatedObject { get; }

        internal DeviceActionCollection(DependencyObject associatedObject)
        {
            this.AssociatedObject = associatedObject;
        }

        protected override void InsertItem(int index, DeviceAction item)
        {
            base.InsertItem(index, item);
            item.Attach(this.AssociatedObject);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, DeviceAction item)
        {
            this[index].Detach();
            item.Attach(this.AssociatedObject);
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.Detach();
            }

            base.ClearItems();
        }
    }
}
