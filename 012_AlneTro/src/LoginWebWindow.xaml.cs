using System;
using System.Windows;
using JalleRen.Controls.MessageTips;
using JalleRen.Core;
using JalleRen.Core.Model.Account;
using AlneTro.Core;
using AlneTro.View;

namespace AlneTro
{
    /// <summary>
    /// 登录窗口：程序启动时打开（StartupUri），退出登录后也重新打开。登录成功后按启动参数打开主窗口
    /// </summary>
    public partial class LoginWebWindow : Window
    {
        public LoginWebWindow()
        {
            InitializeComponent();
            loginControl.IsLecture = App.IsLecture;
            loginControl.ApiUrlString = JalleRenUrl.ApiUrl;
            loginControl.WebLoginUrl = JalleRenUrl.WebLoginUrl;
        }

        /// <summary>
        /// 登录控件拿到token：初始化账户，标记已登录，检查新版本，打开主窗口（-lecture 时为 MainWindow，否则为 NewMainWindow）并关闭登录窗口
        /// </summary>
        private void LoginControl_AccessTokenHandle(Token token)
        {
            // The callback may arrive off the UI thread; the whole sequence creates windows, so it
            // runs on the dispatcher.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    Account.Inst.InitToken(token);
                }
                catch (Exception ex)
                {
                    App.Log.Error("登录后初始化用户失败", ex);
                    ShowTip(ex.Message);
                    // On failure the login window stays open and Login() is not called.
                    return;
                }
                App.GetCurrentApp().Login();
                // 登录后检查新版本，有新版本时先提示更新
                AppVersion.GetNewVersionAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                if (AppVersion.LatestClientVersion != null)
                {
                    new UpdateWindow { Owner = this }.ShowDialog();
                    // 强制更新不能跳过：更新窗口关闭后退出程序，不打开主窗口
                    if (AppVersion.ForceUpdate)
                    {
                        App.GetCurrentApp().ApplicationShutdown();
                        return;
                    }
                }

                Window mainWindow = App.IsLecture ? new MainWindow() : new NewMainWindow();
                // The new window becomes MainWindow before this one closes, so MainWindow never
                // points at the closed login window.
                Application.Current.MainWindow = mainWindow;
                mainWindow.Show();
                Close();
            });
        }

        private void LoginControl_ReturnTipMessage(string tipMessage)
        {
            // Invoke blocks the caller until the tip has been shown.
            Dispatcher.Invoke(() => ShowTip(tipMessage));
        }

        private void ShowTip(string tipMessage)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.ERROR, tipMessage)).Show(this);
        }
    }
}
