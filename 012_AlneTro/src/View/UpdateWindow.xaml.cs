using System.Windows;
using JalleRen.Controls.MessageTips;
using AlneTro.Model.Update;
using AlneTro.ViewModel.Update;
using GalaSoft.MvvmLight.Messaging;

namespace AlneTro.View
{
    /// <summary>
    /// 版本更新（UpdateViewModel）。只在 AppVersion.LatestClientVersion 有值时创建：视图模型的构造要用它的下载地址。
    /// 强制更新时不能跳过（关闭后 LoginWebWindow 退出程序）；"UpgradeWindow_ShowProgress" 切到下载进度，"UpdateClose" 关闭窗口，
    /// "ShowTipWindow" 显示提示
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public UpdateWindow()
        {
            InitializeComponent();
            // Without the Later button, closing the window is the only way out of a forced update.
            if ((DataContext as UpdateViewModel)?.ForceUpdate == true)
            {
                BtnLater.Visibility = Visibility.Collapsed;
            }
            // This handler touches controls directly, so the message must be sent on the UI
            // thread. The other two handlers go through Dispatcher.Invoke.
            Messenger.Default.Register<UpgradeState>(this, "UpgradeWindow_ShowProgress", _ =>
            {
                AskPanel.Visibility = Visibility.Collapsed;
                ProgressPanel.Visibility = Visibility.Visible;
            });
            Messenger.Default.Register<string>(this, "UpdateClose", _ => Dispatcher.Invoke(Close));
            Messenger.Default.Register<string>(this, "ShowTipWindow", ShowTipWindow);
            // Unregistering stops later messages from reaching a closed window.
            Closed += (s, e) => Messenger.Default.Unregister(this);
        }

        private void BtnLater_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ShowTipWindow(string tipMessage)
        {
            Dispatcher.Invoke(() =>
            {
                TipWindow toast = new TipWindow(TipOptions.GetTipOption(TipType.WARNING, tipMessage, Sizes.Medium, Theme.LIGHT, 2500));
                toast.Show(this);
            });
        }
    }
}
