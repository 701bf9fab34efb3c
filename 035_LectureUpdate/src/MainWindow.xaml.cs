/*
 * Hosts the updater's main window and reacts to messages from the MVVM Light messenger. Messages
 * switch between the pre-upgrade panel and the progress panel, show a confirmation prompt, or stop
 * the download and close. ShowTipWindow and ChangeOperationType marshal onto the window's
 * dispatcher, so senders may be on any thread. On load it sends a MainWindow_Init message, and it
 * drops all its subscriptions when unloaded. Declining an update, through the prompt or the cancel
 * button, stores App.UpdateInfo.Code as the ignored version and saves the YAML config before
 * closing.
 */
using GalaSoft.MvvmLight.Messaging;
using Lecture.Update.Controls;
using Lecture.Update.Enums;
using Lecture.Update.Service;
using Lecture.Update.View;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Lecture.Update
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            // EndPocess falls into the default branch, so the window opens showing the progress
            // panel rather than the pre-upgrade panel.
            ChangeOperationType(OperationType.EndPocess);
            // Messages reach these handlers only when the sender uses the same string token, so a
            // token renamed on one side drops the message without error.
            Messenger.Default.Register<OperationType>(this, "ChangeOperationType", new System.Action<OperationType>(ChangeOperationType));
            Messenger.Default.Register<string>(this, "ShowTipWindow", new System.Action<string>(ShowTipWindow));
            Messenger.Default.Register<string>(this, "StopDownload", new System.Action<string>(StopDownload));
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister(this);
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Signals other listeners that the window is loaded; the payload is empty and only the
            // token matters.
            Messenger.Default.Send(string.Empty, "MainWindow_Init");
        }
        private void ShowTipWindow(string msg)
        {

            // Invoke runs synchronously on the UI thread, so the sender waits until the dialog is
            // dismissed and its result handled.
            this.Dispatcher.Invoke(() =>
            {
                ConfirmWindow defaultConfirmWindow = new ConfirmWindow(msg) { Owner = this };
                defaultConfirmWindow.ShowDialog();
                switch (defaultConfirmWindow.RetCode)
                {
                    case ConfirmWindowRetCode.ENSURE:
                        // The download runs on a pool thread so the UI thread stays free to show
                        // progress.
                        ThreadPool.QueueUserWorkItem(po =>
                        {
                            UpgradeService.DownloadFileAsync();
                        });
                        break;
                    case ConfirmWindowRetCode.CANCEL:
                        // Requires App.UpdateInfo to be set; its Code is recorded as
                        // IgnoredVersion and written to the YAML file before the window closes.
                        Core.Helpers.UpdateConfigHelper.UpdateConfig.IgnoredVersion = App.UpdateInfo.Code;
                        Core.Helpers.UpdateConfigHelper.UpdateYamlFile();
                        this.Close();
                        break;
                    // Closing the prompt without a button leaves the main window open with nothing
                    // started.
                    case ConfirmWindowRetCode.CLOSE:
                        break;
                    default: break;
                }
            });
        }

        private void ChangeOperationType(OperationType type)
        {
            this.Dispatcher.Invoke(() =>
            {
                // Only BeforeUpgrade shows the pre-upgrade panel with a dark-gray close button;
                // every other value shows the progress panel with a white one.
                switch (type)
                {
                    case OperationType.BeforeUpgrade:
                        BeforeUpdating.Visibility = Visibility.Visible;
                        Progress.Visibility = Visibility.Hidden;
                        BtnClose.Color = System.Windows.Media.Colors.DarkGray;
                        break;
                    default:
                        BeforeUpdating.Visibility = Visibility.Hidden;
                        Progress.Visibility = Visibility.Visible;
                        BtnClose.Color = System.Windows.Media.Colors.White;
                        break;
                }
            });
        }

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) //窗口拖动
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// The string payload is ignored; the download is stopped first, then the window closes.
        /// </summary>
        private void StopDownload(string obj)
        {
            UpgradeService.StopDownload();
            this.Close();
        }

        /// <summary>
        /// Same decline path as the CANCEL branch of ShowTipWindow.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Core.Helpers.UpdateConfigHelper.UpdateConfig.IgnoredVersion = App.UpdateInfo.Code;
            Core.Helpers.UpdateConfigHelper.UpdateYamlFile();
            Close();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            UpgradeService.StopDownload();
            Close();
        }
    }
}
