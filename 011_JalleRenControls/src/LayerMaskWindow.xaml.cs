/*
 * Shows a mask window that hosts another window as a modal dialog. Window_Loaded makes the mask
 * the child's owner and calls ShowDialog, which blocks until the child closes. The child's Closed
 * handler unsubscribes, clears the reference and closes the mask too, so both windows go away
 * together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JalleRen.Controls
{
    public partial class LayerMaskWindow : Window
    { 
        private Window childWindow;

        public LayerMaskWindow(Window window)
        {
            InitializeComponent();
            childWindow = window;
            childWindow.Closed += ChildWindow_Closed;
        }
        public LayerMaskWindow(Window window, Brush background, double opacity) : this(window)
        {
            LayerMaskBorder.Background = background;
            LayerMaskBorder.Opacity = opacity;
        }

        private void ChildWindow_Closed(object sender, EventArgs e)
        {
            childWindow.Closed -= ChildWindow_Closed;
            childWindow = null;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A local copy is needed because ChildWindow_Closed sets childWindow to null while
            // ShowDialog is still running, so reading the field after it returns would throw.
            var window = childWindow;
            window.Owner = this;
            window.ShowDialog();
            window.Owner = null;
        }
    }
}
