/*
 * Demo window whose buttons switch its own size between 800 by 450 and 160 by 230, and open a
 * ConfirmWindow to show how its result is read.
 */
using JalleRen.Controls.Controls;
using System.Windows;

namespace JalleRen.Controls.GeneralWindow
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
            this.Height = 450;
            this.Width = 800;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Height = 230;
            this.Width = 160;
        }

        private void OpenConfirmDialog_Click(object sender, RoutedEventArgs e)
        {
            ConfirmWindow cw = new ConfirmWindow("上次的课程没有结束，是否继续？上次的课程没有结束，是否继续？", isShowEnsureBtn: true, isShowCancelBtn: true)
            {
                Topmost = true,
                Owner = this
            };

            // ShowDialog blocks until the dialog closes, so RetCode already holds its final value
            // when the switch reads it: the pressed button's code, or CLOSE for any other way of
            // closing.
            cw.ShowDialog();
            switch (cw.RetCode)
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
