/*
 * Base for an action bound to one dependency object. Attach stores the object and then calls
 * OnAttached; Detach calls OnDetaching and then clears the object.
 */
using System.Windows;

namespace JalleRen.MathematicalTools.Windows.Input
{
    public abstract class DeviceAction : DependencyObject
    {
        public DependencyObject AssociatedObject { get; set; }
        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            // The finally block clears AssociatedObject even when OnDetaching throws.
            try
            {
                OnDetaching();
            }
            finally
            {
                AssociatedObject = null;
            }
        }

        protected abstract void OnAttached();


        protected virtual void OnDetaching()
        {
        }
    }
}
