/*
 * Makes wheel scrolling over the imgLvm element also raise a bubbling MouseWheel event from that
 * element, so its ancestors receive it.
 */
using PowerPointAddIn.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// PreviewUC.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewUC : UserControl
    {
        public PreviewUC()
        {
            InitializeComponent();
            UseTheScrollViewerScrolling(imgLvm);
        }
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            // The copy is raised on the element itself and bubbles upward; the original preview
            // event is not marked handled and continues as usual.
            fElement.PreviewMouseWheel += (sender, e) =>
            {
                MouseWheelEventArgs mwea = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                mwea.RoutedEvent = UIElement.MouseWheelEvent;
                mwea.Source = sender;
                fElement.RaiseEvent(mwea);
            };
        }
    }
}
