/*
 * Runs the main window's tab strip: browser pages hosted in tabs, the window chrome buttons,
 * account menu actions, and the wait, load-mask and error overlays. While loaded, it subscribes to
 * NewMainWindow.Inst events and drops them on unload. Template parts are fetched in
 * OnApplyTemplate, and each use of them is null-checked. Page actions reach the selected
 * BrowserPage as JavaScript that clicks an element with a given id, so stopping video or hiding a
 * preview depends on the page having that element. Overlay changes go through the main window's
 * dispatcher, so they can come from background threads such as the delayed hide after a tab
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CefSharp;
using CefSharp.Wpf;
using JalleRen.Check;
using JalleRen.Controls;
using JalleRen.Controls.Controls;
using JalleRen.Controls.CustomWebBrowser;
using JalleRen.Controls.TabControlEx;
using JalleRen.Controls.ViewModel;
using JalleRen.Core;
using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.IPC;
using AlneTro.Managers;
using AlneTro.View;
using Newtonsoft.Json.Linq;
using ChromeTabItemViewModel = JalleRen.Controls.ViewModel.ChromeTabItemViewModel;
using AlneTro.ViewModel;
using GalaSoft.MvvmLight.Ioc;

namespace AlneTro.TabControlEx
{
    public partial class TabControlEx : TabControl
    {
        /// <summary>
        /// The selected tab item is raised to MAX_ZINDEX so its content draws above the deselected
        /// ones, which are set back to MIN_ZINDEX.
        /// </summary>
        const int MIN_ZINDEX = 1;
        const int MAX_ZINDEX = 999;
        private bool _IsLecture = false;
        /// <summary>
        /// Bounds for the per-tab width computed in scrollViewer_ScrollChanged.
        /// </summary>
        private double minWidth = 20;
        private double maxWidth = 200;
        FakeButton fakeButton;
        private Grid waitLayout;
        private Grid errorLayout;
        private UserControl loadMask;
        private Grid leftBar;

        public event EventHandler<CloseTabItemEventArgs> CloseTabItemEvent;
        public event EventHandler<MouseEventArgs> MoveWindowEvent;
        public event EventHandler CloseWindowEvent;
        public event EventHandler ChangSelectionTabEvent;
        public event EventHandler RefreshPageEvent;

        public TabControlEx()
        {
            InitializeComponent();
            // Read once at construction. It switches the help and teacher-platform links between
            // the lecture host and the platform host.
            _IsLecture = App.IsLecture;
            this.Loaded += TabControlEx_Loaded;
            this.Unloaded += TabControlEx_Unloaded;
        }

        private void TabControlEx_Loaded(object sender, RoutedEventArgs e)
        {
            // NewMainWindow.Inst must already exist when this control loads, since every
            // subscription dereferences it.
            NewMainWindow.Inst.WindowStateChangeEvent += Inst_WindowStateChangeEvent;
            NewMainWindow.Inst.RefreshTabItemEvent += Inst_RefreshTabItemEvent;
            NewMainWindow.Inst.UpgradeVIPEvent += Inst_UpgradeVIPEvent;
            NewMainWindow.Inst.LoadSpecifiedAddressEvent += Inst_LoadSpecifiedAddressEvent;
            NewMainWindow.Inst.FileDragLeaveEvent += Inst_FileDragLeaveEvent;
            NewMainWindow.Inst.ChangeWaitLayoutVisibleEvent += Inst_ChangeWaitLayoutVisibleEvent;
            NewMainWindow.Inst.ChangeLoadMaskVisibleEvent += Inst_ChangeLoadMaskVisibleEvent;
            NewMainWindow.Inst.ChangeErrorLayoutVisibleEvent += Inst_ChangeErrorLayoutVisibleEvent;
        }

        private void TabControlEx_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both Loaded and Unloaded are detached here, so if the control is loaded again after
            // unloading, it does not subscribe to the main window events again.
            fakeButton = null;
            this.Loaded -= TabControlEx_Loaded;
            NewMainWindow.Inst.WindowStateChangeEvent -= Inst_WindowStateChangeEvent;
            NewMainWindow.Inst.RefreshTabItemEvent -= Inst_RefreshTabItemEvent;
            NewMainWindow.Inst.UpgradeVIPEvent -= Inst_UpgradeVIPEvent;
            NewMainWindow.Inst.LoadSpecifiedAddressEvent -= Inst_LoadSpecifiedAddressEvent;
            NewMainWindow.Inst.FileDragLeaveEvent -= Inst_FileDragLeaveEvent;
            NewMainWindow.Inst.ChangeWaitLayoutVisibleEvent -= Inst_ChangeWaitLayoutVisibleEvent;
            NewMainWindow.Inst.ChangeLoadMaskVisibleEvent -= Inst_ChangeLoadMaskVisibleEvent;
            NewMainWindow.Inst.ChangeErrorLayoutVisibleEvent -= Inst_ChangeErrorLayoutVisibleEvent;
            this.Unloaded -= TabControlEx_Unloaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // These names must match x:Name values in the template. A missing or differently typed
            // part yields null through as, and the guarded handlers then do nothing.
            fakeButton = this.GetTemplateChild("BtnMax") as FakeButton;
            waitLayout = this.GetTemplateChild("WaitLayout") as Grid;
            loadMask = this.GetTemplateChild("LoadMask") as UserControl;
            errorLayout = this.GetTemplateChild("ErrorLayout") as Grid;
            leftBar = this.GetTemplateChild("LeftBar") as Grid;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Subscribers get null rather than EventArgs.Empty, so they must not read the args.
            ChangSelectionTabEvent?.Invoke(this, null);
            EvaluateScript("stopVideo");
            EvaluateScript("hiddenPreview");
            foreach (var item in e.RemovedItems)
            {
                // Items that are not TabItem instances are skipped in both loops.
                if (item is TabItem)
                {
                    Panel.SetZIndex((UIElement)item, MIN_ZINDEX);
                }
            }
            foreach (var item in e.AddedItems)
            {
                if (item is TabItem)
                {
                    Panel.SetZIndex((UIElement)item, MAX_ZINDEX);

                    if (item is TabItem tabItem)
                    {
                        // The left bar follows the newly selected tab's IsShowLeftControl. A tab
                        // without a ChromeTabItemViewModel leaves the bar as it was.
                        if (tabItem.DataContext is ChromeTabItemViewModel chromeTabItemViewModel)
                        {
                            if (leftBar != null)
                            {
                                leftBar.Visibility = chromeTabItemViewModel.IsShowLeftControl ? Visibility.Visible : Visibility.Collapsed;
                            }
                        }
                    }
                }
            }
        }

        private void btnTabItemClose_Click(object sender, RoutedEventArgs e)
        {
            // The wait overlay stays up through disposal until the delayed hide queued at the end
            // of CloseTabItem.
            ChangeWaitLayoutVisible(Visibility.Visible);
            // These casts assume the button sits directly in a Grid inside the TabItem template;
            // if the template changes, they throw.
            var grid = (Grid)((Button)sender).Parent;
            var tabItem = (TabItem)grid.TemplatedParent;
            CloseTabItem(tabItem);
        }

        private void CloseTabItem(TabItem tabItem)
        {
            // The browser is disposed and detached from the tab before the tab leaves Items.
            if (tabItem.Content is BrowserPage)
            {
                var browserPage = tabItem.Content as BrowserPage;
                browserPage?.Dispose();
                tabItem.Content = null;
                browserPage = null;
            }

            Items.Remove(tabItem);
            if (CloseTabItemEvent != null)
            {
                // Subscribers receive the tab after it has already been removed from Items.
                var e = new CloseTabItemEventArgs(tabItem);
                CloseTabItemEvent(this, e);
            }
            // TimeSpan(long) counts 100-nanosecond ticks, so 500 ticks is 50 microseconds. The
            // hide therefore runs almost at once on a continuation, marshalled back through the
            // dispatcher.
            DelayChangeWaitLayoutVisible(Visibility.Collapsed, new TimeSpan(500));
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            MoveWindowEvent?.Invoke(this, e);
        }

        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var tabControl = ((ScrollViewer)sender).TemplatedParent as TabControl;
            if (tabControl == null)
            {
                return;
            }
            var tabItemsNumber = tabControl.Items.Count;
            // Each tab gets an equal share of the viewer's width after 4 units per tab are
            // subtracted, clamped to 20..200. For example, a width of 640 with 6 tabs gives (640 -
            // 24) / 6 ≈ 102.7. With no tabs the quotient is infinite or NaN, but the loop below
            // then has nothing to set.
            var tabWidth = (((ScrollViewer)sender).ActualWidth - tabItemsNumber * 4) / tabItemsNumber;
            if (tabWidth >= maxWidth)
            {
                tabWidth = maxWidth;
            }
            else if (tabWidth <= minWidth)
            {
                tabWidth = minWidth;
            }

            foreach (var item in tabControl.Items)
            {
                // Every item must be a FrameworkElement whose DataContext is a
                // ChromeTabItemViewModel; otherwise the cast or the TabWidth assignment throws.
                var chromeTab = ((FrameworkElement)item).DataContext as ChromeTabItemViewModel;
                chromeTab.TabWidth = tabWidth;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            EvaluateScript("stopVideo");
            EvaluateScript("hiddenPreview");
            CloseWindowEvent?.Invoke(this, e);
        }

        private void FeedBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EvaluateScript("feedBack");
        }

        /// <summary>
        /// With no script given, it builds one that clicks the element with id documentId if that
        /// element exists; "stopVideo", for example, clicks the page's stopVideo element. The
        /// script runs only when the selected tab holds an initialized BrowserPage. Evaluation is
        /// asynchronous, and its result is discarded.
        /// </summary>
        private void EvaluateScript(string documentId, string script = null)
        {
            if (string.IsNullOrEmpty(script))
            {
                script = "if (document.getElementById('" + documentId + "')){ document.getElementById('" + documentId + "').click() }";
            }

            if (SelectedContent is BrowserPage)
            {
                BrowserPage browserPage = (BrowserPage)SelectedContent;
                if (browserPage.WebBrowser.IsBrowserInitialized)
                {
                    browserPage.WebBrowser?.GetBrowser()?.MainFrame?.EvaluateScriptAsync(script, "about:blank");
                }
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NewMainWindow.Inst.ChangeWindowState(WindowState.Minimized);
            // Lecture mode swaps the platform help route for the lecture host's help route. The
            // chosen URL is passed through SSOHelper before it opens.
            string url = JalleRenUrl.ApiUrl + "/index.html#/platform/help";
            if (_IsLecture)
            {
                url = JalleRenUrl.LectureUrl + "/index.html#/help";
            }
            DatabaseTunnel.DataBaseInst.OpenWebBrowser(SSOHelper.GetLectureSSOUrl(url));
        }

        private void BtnMin_Click(object sender, RoutedEventArgs e)
        {
            EvaluateScript("stopVideo");
            EvaluateScript("hiddenPreview");
            NewMainWindow.Inst.ChangeWindowState(WindowState.Minimized);
        }

        private void BtnMax_Click(object sender, RoutedEventArgs e)
        {
            // A maximized window is restored to normal; a normal or minimized window is maximized.
            if (NewMainWindow.Inst.WindowState == WindowState.Maximized)
            {
                NewMainWindow.Inst.ChangeWindowState(WindowState.Normal);
                return;
            }
            NewMainWindow.Inst.ChangeWindowState(WindowState.Maximized);
        }

        private void SidebarUser_Click(object sender, RoutedEventArgs e)
        {
            // The mask covers the main window while the dialog is open. ShowDialog blocks until
            // the dialog closes, so the mask is hidden only afterwards.
            NewMainWindow.Inst.LayerMaskGrid.Visibility = Visibility.Visible;
            var personalDataWindow = new PersonalDataWindow();
            personalDataWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            personalDataWindow.Owner = NewMainWindow.Inst;
            personalDataWindow.ShowDialog();
            NewMainWindow.Inst.LayerMaskGrid.Visibility = Visibility.Collapsed;
        }

        private void SidebarMenu_Click(object sender, RoutedEventArgs e)
        {
            // The sender's Tag must hold the Popup to open; any other Tag makes the cast throw.
            OpenPopup((Popup)((FrameworkElement)sender).Tag);
        }

        private void ChangeUser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While teaching is active, logout waits for the session to end. EndTeaching is
            // requested, then the handler is attached, and the logout runs when
            // TeachingExitedEvent fires.
            if (CurriculumApi.Inst.IsTeaching)
            {
                NewMainWindow.Inst.ChangeWindowState(WindowState.Normal);
                IPCHelper.EndTeaching();
                IPCEventResponsecs.TeachingExitedEvent += IPCEventResponsecs_TeachingExitedEvent;
            }
            else
            {
                CurriculumApi.Inst.RemoveTeachingCourse();
                App.GetCurrentApp().Logout();
            }
        }

        private void IPCEventResponsecs_TeachingExitedEvent()
        {
            CurriculumApi.Inst.RemoveTeachingCourse();
            App.GetCurrentApp().Logout();
            // The handler removes itself so a later teaching exit does not log out again.
            IPCEventResponsecs.TeachingExitedEvent -= IPCEventResponsecs_TeachingExitedEvent;
        }

        private void SignOut_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NewMainWindow.Inst.QuitApp();
        }

        private void QrCode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenPopup((Popup)((FrameworkElement)sender).Tag);
        }

        private void Inst_WindowStateChangeEvent(object sender, EventArgs e)
        {
            ChangeMaxBtnUri();
        }

        private void ChangeMaxBtnUri()
        {
            // The restore icon shows while the window is maximized, and the maximize icon shows
            // otherwise.
            const string MAX_URI = "/AlneTro;component/resources/svgs/max_Window.png";
            const string RESTORE_URI = "/AlneTro;component/resources/svgs/restore_Window.png";
            if (fakeButton != null)
            {
                string uri = MAX_URI;
                if (NewMainWindow.Inst.WindowState == WindowState.Maximized)
                {
                    uri = RESTORE_URI;
                }
                fakeButton.IconImageUri = uri;
            }
        }

        private void Inst_RefreshTabItemEvent(object sender, TabItem tabItem)
        {
            // Only BrowserPage tabs reload; other tab contents ignore the refresh request.
            if (tabItem.Content is BrowserPage)
            {
                (tabItem.Content as BrowserPage).LoadUrl();
            }
        }

        private void Inst_UpgradeVIPEvent(object sender, EventArgs e)
        {
            this.EvaluateScript("updateVipBtn");
        }

        private void Inst_LoadSpecifiedAddressEvent(object sender, string url)
        {
            if (SelectedContent is BrowserPage)
            {
                BrowserPage browserPage = (BrowserPage)SelectedContent;
                if (browserPage.WebBrowser.IsBrowserInitialized)
                {
                    // The URL loads only if the selected tab's browser is initialized; otherwise
                    // the request is dropped.
                    browserPage.Load(url);
                }
            }
        }

        private void Inst_FileDragLeaveEvent(object sender, EventArgs e)
        {
            // A ready script is passed, so documentId goes unused and may be null.
            EvaluateScript(null, "window.fileDragLeave()");
        }

        private void TeacherPlatform_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NewMainWindow.Inst.ChangeWindowState(WindowState.Minimized);
            string url = JalleRenUrl.ApiUrl;
            if (_IsLecture)
            {
                url = JalleRenUrl.LectureUrl;
            }
            DatabaseTunnel.DataBaseInst.OpenWebBrowser(SSOHelper.GetLectureSSOUrl(url));
        }

        private void Inst_ChangeWaitLayoutVisibleEvent(object sender, Visibility visibility)
        {
            ChangeWaitLayoutVisible(visibility);
        }

        public void ChangeWaitLayoutVisible(Visibility visibility)
        {
            if (waitLayout != null)
            {
                // Invoke is synchronous, so a caller on another thread waits until the dispatcher
                // applies the change.
                NewMainWindow.Inst.Dispatcher.Invoke(() =>
                {
                    waitLayout.Visibility = visibility;
                });
            }
        }
        public void DelayChangeWaitLayoutVisible(Visibility visibility, TimeSpan delayTime)
        {
            if (waitLayout != null)
            {
                // The continuation runs on a thread-pool thread, which is why
                // ChangeWaitLayoutVisible goes through the dispatcher. waitLayout is checked here
                // and again when the continuation runs.
                Task.Delay(delayTime).ContinueWith((t) => ChangeWaitLayoutVisible(visibility));
            }
        }

        private void Inst_ChangeLoadMaskVisibleEvent(object sender, Visibility visibility)
        {
            if (loadMask != null)
            {
                NewMainWindow.Inst.Dispatcher.Invoke(() =>
                {
                    loadMask.Visibility = visibility;
                });
            }
        }
        private void Inst_ChangeErrorLayoutVisibleEvent(object sender, Visibility visibility)
        {
            if (errorLayout != null)
            {
                NewMainWindow.Inst.Dispatcher.Invoke(() =>
                {
                    errorLayout.Visibility = visibility;
                });
            }
        }

        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            // Like ChangSelectionTabEvent, this is raised with null args.
            RefreshPageEvent?.Invoke(this, null);
        }

        private void OpenPopup(Popup pop)
        {
            // Closing first forces a fresh open, so clicking while the popup is already open shows
            // it again rather than leaving it untouched.
            pop.IsOpen = false;
            pop.IsOpen = true;
        }
    }
}
