/*
 * Demo window for the confirm dialog and for resizing. Two buttons set fixed sizes of 800 by 450
 * and 160 by 230. A third opens a ConfirmWindow and reports the returned RetCode in a message box.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalleRenControlLibrary.GeneralWindow
{
    /// <summary>
    /// GeneralDemoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GeneralDemoWindow : Window
    {
        public GeneralDemoWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Height = 450;
            Width = 800;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Height = 230;
            Width = 160;

        }

        private void OpenConfirmDialog_Click(object sender, RoutedEventArgs e)
        {
            ConfirmWindow window = new ConfirmWindow("上次的课程没有结束，是否继续？上次的课程没有结束，是否继续？");
            window.Owner = this;
            // ShowDialog blocks until the confirm window closes, so RetCode is read only after the
            // choice is recorded. Setting Owner keeps the dialog above this window.
            window.ShowDialog();
            switch (window.RetCode)
            {
                case ConfirmWindowRetCode.CLOSE:
                    MessageBox.Show("close");
                    break;
                case ConfirmWindowRetCode.ENSURE:
                    MessageBox.Show("ensure");
                    break;
                case ConfirmWindowRetCode.CANCEL:
                    MessageBox.Show("cancel");
                    break;
            }
        }


    }
}
