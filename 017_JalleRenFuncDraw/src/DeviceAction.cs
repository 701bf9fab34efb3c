/*
 * A base for behaviours bound to a DependencyObject. Attach stores the target before calling
 * OnAttached, and Detach runs the optional OnDetaching hook and then drops the reference.
 */
using System.Windows;

namespace JalleRen.FuncDraw
{
    public abstract class DeviceAction : DependencyObject
    {
        private DependencyObject AssociatedObject;
        protected abstract void OnAttached();

        /// <summary>
        /// 注入组件等属性到对象中
        /// </summary>
        /// <param name="associatedObject"></param>
        public void Attach(DependencyObject associatedObject)
        {
            this.AssociatedObject = associatedObject;
            this.OnAttached();
        }

        /// <summary>
        /// 从注入对象中剥离
        /// </summary>
        public void Detach()
        {
            try
            {
                this.OnDetaching();
            }
            finally
            {
                // This runs even when OnDetaching throws, so the reference never outlives a Detach
                // call.
                this.AssociatedObject = null;
            }
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
