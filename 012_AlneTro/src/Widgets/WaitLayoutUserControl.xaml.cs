/*
 * A user control whose close button raises a bubbling routed Close event, so any ancestor element
 * can handle it without holding a reference to the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlneTro.Widgets
{
    public partial class WaitLayoutUserControl : UserControl
    {
        /// <summary>
        /// Registered once for the type under the name "Close"; the CLR event below just wraps
        /// AddHandler and RemoveHandler.
        /// </summary>
        public static readonly RoutedEvent CloseEvent = EventManager.RegisterRoutedEvent("Close", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WaitLayoutUserControl));
        public event RoutedEventHandler Close
        {
            add
            {
                AddHandler(CloseEvent, value);
            }
            remove
            {
                RemoveHandler(CloseEvent, value);
            }
        }
        public WaitLayoutUserControl()
        {
            InitializeComponent();
        }

        private void BtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // RaiseEvent sets this control as Source, and the event then bubbles up through its
            // ancestors.
            RoutedEventArgs rarg = new RoutedEventArgs();
            rarg.RoutedEvent = WaitLayoutUserControl.CloseEvent;
            RaiseEvent(rarg);
        }
    }
}
