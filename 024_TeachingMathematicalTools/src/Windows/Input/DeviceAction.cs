namespace Teaching.MathematicalTools.Windows.Input
{
    using System.Windows;
    
    /// <summary>
    /// 表示可附加到 DependencyObject 上的设备动作的基类。
    /// </summary>
    public abstract class DeviceAction : DependencyObject
    {
        /// <summary>
        /// 获取或设置与此动作的关联对象，该对象为附加了此动作的对象。
        /// </summary>
        public DependencyObject AssociatedObject { get; set; }

        /// <summary>
        /// 将该动作附加到 DependencyObject 上。
        /// </summary>
        /// <param name="associatedObject">该动作附加到的对象。</param>
        public void Attach(DependencyObject associatedObject)
        {
            // The object is stored before OnAttached runs, so overrides can already read
            // AssociatedObject.
            AssociatedObject = associatedObject;
            OnAttached();
        }

        /// <summary>
        /// 从当前附加到的 DependencyObject 中分离。
        /// </summary>
        public void Detach()
        {
            // The finally clears the link even when OnDetaching throws, so a failed detach never
            // leaves the action bound.
            try
            {
                OnDetaching();
            }
            finally
            {
                this.AssociatedObject = null;
            }
        }

        /// <summary>
        /// 当该动作被附加到 DependencyObject 后，该方法被调用。
        /// </summary>
        protected abstract void OnAttached();

        /// <summary>
        /// 当该动作从其 DependencyObject 中分离前，该方法被调用。
        /// </summary>
        protected virtual void OnDetaching()
        {
        }
    }
}
