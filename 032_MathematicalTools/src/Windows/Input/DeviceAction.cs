/*
 * Base for objects that attach to a DependencyObject. Attach stores the target and then calls
 * OnAttached, and Detach runs OnDetaching and clears the target even if OnDetaching throws.
 */
using System.Windows;

namespace MathematicalTools.Windows.Input
{
    public abstract class DeviceAction : DependencyObject
    {
        protected abstract void OnAttached();

        public DependencyObject AssociatedObject { get; set; }

        public void Attach(DependencyObject associatedObject)
        {
            // Stored before OnAttached runs, so a subclass can read AssociatedObject there.
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            try
            {
                OnDetaching();
            }
            finally
            {
                AssociatedObject = null;
            }
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
