/*
 * Code-behind for a shared window template: the header border drags the window, the close button
 * closes it, and the header's top corners get the configured radius once the grid loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalleRen.Controls.GeneralWindow
{
    public partial class GeneralWindowStyle : ResourceDictionary
    {
        public GeneralWindowStyle()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handlers sit on elements inside a window's control template, so TemplatedParent
            // is the window that uses this style.
            var win = ((FrameworkElement)sender).TemplatedParent as Window;

            win.DragMove();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            var win = ((FrameworkElement)sender).TemplatedParent as Window;
            win.Close();          
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = sender as Grid;
            var headBorder = grid.FindName("HeadBorder") as Border;
            if (headBorder != null)
            {
                double dColumnHeadRound = Properties.Settings.Default.GeneralWindowCornerRadius;
                headBorder.CornerRadius = new CornerRadius(dColumnHeadRound, dColumnHeadRound, 0, 0);
            }
        }
    }
}
