/*
 * Wheel input on the preview list is sent on again from that element as a new bubbling MouseWheel
 * event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PowerPointAddIn.Windows.UserControls
{
    public partial class PPTPreviewUC
    {
        public PPTPreviewUC()
        {
            InitializeComponent();
            UseTheScrollViewerScrolling(imgLvm);
        }

        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            fElement.PreviewMouseWheel += (sender, e) =>
            {
                // Copies device, timestamp and delta, and uses the sender as source; the preview
                // event itself is left unhandled.
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                fElement.RaiseEvent(eventArg);
            };
        }
    }
}
