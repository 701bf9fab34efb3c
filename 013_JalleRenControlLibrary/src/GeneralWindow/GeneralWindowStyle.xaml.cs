/*
 * Handlers for the chrome of a window template. Each finds its window as the TemplatedParent of
 * the sender, so they only work on elements inside a Window's control template. Dragging the
 * header moves the window, and the close button closes it. On load, the header's top corners take
 * the configured radius while the bottom corners stay square.
 */
using JalleRenControlLibrary.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalleRenControlLibrary.GeneralWindow
{
    /// <summary>
    /// GeneralWindowStyle.xaml 的交互逻辑
    /// </summary>
    public partial class GeneralWindowStyle 
    {
        public GeneralWindowStyle()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           Window window = (Window)(((FrameworkElement)sender).TemplatedParent);
            window.DragMove();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Window window = (Window)(((FrameworkElement)sender).TemplatedParent);
            window.Close();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            // FindName searches the grid's name scope. When no HeadBorder is found, the corners
            // are left unchanged.
            Border border = grid.FindName("HeadBorder") as Border;
            if (border!=null)
            {
                double cornerRadius = Settings.Default.GeneralWindowCornerRadius;
                border.CornerRadius = new CornerRadius(cornerRadius, cornerRadius, 0, 0);
            }
        }
    }
}
