/*
 * Code-behind for a sidebar that routes clicks to the main window singleton. It opens the sidebar
 * popup menu at the clicked button, shows a personal-data dialog, minimizes and opens a browser
 * URL, starts a log feedback upload and launches a repair executable. A click stores the menu
 * position in _point, and the popup's Opened handler applies it; that handler is attached on
 * Loaded and detached on Unloaded. A "ChangeErrorFeedBackVisibility" message toggles HiddenPanel.
 */
using JalleRen.Controls.Controls;
using JalleRen.Controls.Core.Helpers;
using JalleRen.Controls.GeneralWindow;
using JalleRen.Controls.MessageTips;
using JalleRen.Core;
using JalleRen.IPC;
using JalleRen.IPC.Model;
using JalleRen.Service;
using JalleRen.Service.Manager;
using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.Managers;
using AlneTro.Widgets;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace AlneTro.View
{
    /// <summary>
    /// LeftCustomControl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftCustomControl : UserControl
    {
        public LeftCustomControl()
        {
            InitializeComponent();
            // Any string sent under this token toggles the panel; the payload itself is ignored.
            Messenger.Default.Register<string>(this, "ChangeErrorFeedBackVisibility", ChangeErrorFeedBackVisibility);
            this.Loaded += LeftCustomControl_Loaded;
            this.Unloaded += LeftCustomControl_Unloaded;
        }

        #region button action

        /// <summary>
        /// Written by SidebarMenu_Click just before the popup opens and read by
        /// SidebarMenuPop_Opened.
        /// </summary>
        Point _point;//记录点击后菜单出现位置
        private void LeftCustomControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with the Loaded subscription, so a control that is loaded again keeps a single
            // handler on the shared popup.
            IclassMainWindow.Inst.SidebarMenuPop.Opened -= SidebarMenuPop_Opened;
        }

        private void LeftCustomControl_Loaded(object sender, RoutedEventArgs e)
        {
            IclassMainWindow.Inst.SidebarMenuPop.Opened += SidebarMenuPop_Opened;
        }

        private void SidebarMenuPop_Opened(object sender, EventArgs e)
        {
            IclassMainWindow.Inst.SidebarMenuPop.HorizontalOffset = _point.X;
            // Centers the menu vertically on the click point: a point Y of 300 and a border 200
            // high give an offset of 200.
            IclassMainWindow.Inst.SidebarMenuPop.VerticalOffset = _point.Y - (IclassMainWindow.Inst.SidebarMenu_Border.ActualHeight / 2);
        }
        private void TeacherPlatform_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IclassMainWindow.Inst.ChangeWindowState(WindowState.Minimized);
            string url = JalleRenUrl.ApiUrl;
            if (App.IsLecture)
                url = JalleRenUrl.LectureUrl;
            // The base URL is chosen by lecture mode first, and only then is it passed through the
            // SSO helper.
            url = SSOHelper.GetLectureSSOUrl(url);
            DatabaseTunnel.DataBaseInst.OpenWebBrowser(url);
        }

        private void SidebarMenu_Click(object sender, RoutedEventArgs e)
        {
            _point = PointHelper.GetPointByElement(sender as FrameworkElement, LocationType.UnderLeft);
            // Closing and then reopening makes Opened fire again, so the new _point is applied
            // even when the menu was already open.
            IclassMainWindow.Inst.SidebarMenuPop.IsOpen = false;
            IclassMainWindow.Inst.SidebarMenuPop.IsOpen = true;
        }

        private void SidebarUser_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = IclassMainWindow.Inst;

            var personalWindow = new PersonalDataWindow();
            personalWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            personalWindow.Owner = mainWindow;

            // ShowDialog blocks this handler until the dialog closes; Owner together with
            // CenterOwner centers the dialog on the main window.
            personalWindow.ShowDialog();
        }

        private void TypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every selection change sends an empty string under "JumpAddress"; the selected item
            // is not passed on.
            Messenger.Default.Send<string>(string.Empty, "JumpAddress");
        }
        #endregion

        private void ChangeErrorFeedBackVisibility(string obj)
        {
            HiddenPanel.Visibility = HiddenPanel.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Error_FeedBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a numeric teacher ID starts the upload; a non-numeric ID makes the click do
            // nothing.
            if(int.TryParse(Account.Inst.TeacherId, out int userId))
            {
                // The upload runs on the thread pool so the click returns at once. The progress
                // callback switches to the UI thread with Dispatcher.Invoke before it creates a
                // window.
                Task.Run(() =>
                {
                    return FeedbackManager.InvokeLogFeedbackAsync(userId, (status, fileName, progress) =>
                    {
                        // The Packaging status is not shown; later statuses show their enum
                        // description as a tip.
                        if(status>FeedbackStatus.Packaging)
                        {
                            this.Dispatcher.Invoke(() => {
                                new TipWindow(TipOptions.GetTipOption(TipType.WARNING, JalleRen.Core.Extensions.EnumExtension.GetDescription(status), Theme.LIGHT, 2500)).Show(IclassMainWindow.Inst);
                            });
                        }
                    });
                });
            }
        }

        private void BtnRepairTool_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var systemPath = global::System.Windows.Forms.Application.ExecutablePath;
            var directoryPath = System.IO.Path.GetDirectoryName(systemPath);
            var appName = "JalleRen.RepairTool.exe";
            // In lecture mode the repair tool gets "IsLecture=true"; otherwise it gets an empty
            // argument string. The tool is looked up in the running executable's directory.
            var appParams = App.IsLecture ? "IsLecture=true" : "";
            JalleRen.Core.Helpers.ProcessUtil.RunasPorcess(directoryPath, appName, appParams);
        }
    }
}
