/*
 * Hosts the main single-page web app in an embedded CefSharp browser and ties it to the desktop
 * shell: a tray icon, window sizing and state, helper windows, and the separate teaching client
 * reached over IPC. The constructor builds the start URL from the access token, the lecture flag
 * and the selected operation type, then starts a 15-second watchdog timer that swaps the browser
 * for the error layout unless a load-finished or frame-load event stops it first. The page calls
 * back through the registered ITSJS object, and OnITSJSEvent dispatches each request: downloads,
 * opening files from a local cache, starting teaching, reloads, tab switches and icon colours.
 * Closing is intercepted so the window goes to the tray, except when quitApp, logout or the
 * private Close sets forceClose. Most page and IPC callbacks arrive off the UI thread, so UI
 * changes go through the Dispatcher.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Wpf;
using JalleRen.Controls.CustomWebBrowser;
using JalleRen.Controls.GeneralWindow;
using JalleRen.Controls.MessageTips;
using JalleRen.Controls.ViewModel;
using JalleRen.Controls.Core.Enums;
using JalleRen.Core.Extensions;
using JalleRen.Service.Manager;
using JalleRen.Core;
using JalleRen.Core.Helpers;
using JalleRen.Core.Managers;
using JalleRen.Core.Model.UserService;
using JalleRen.Core.Util;
using JalleRen.IPC;
using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.IPC;
using AlneTro.Managers;
using static AlneTro.Managers.DatabaseTunnel;
using AlneTro.Model;
using AlneTro.Model.CreateCurricum;
using AlneTro.View;
using AlneTro.ViewModel;
using AlneTro.Widgets;
using AlneTro.Widgets.WebView;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace AlneTro
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        #region 字段

        /// <summary>
        /// Tray icon owned by components; it stays null if InitialTray fails, which is why
        /// DestroyNotifyIcon checks for null.
        /// </summary>
        private NotifyIcon notifyIcon;
        private ContextMenu contextMenu;
        private MenuItem menuItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Draggable area reported through OnDragHandlerRegionsChanged; while it is null,
        /// OnBrowserMouseLeftButtonDown is not subscribed.
        /// </summary>
        private System.Drawing.Region draggableRegion;
        /// <summary>
        /// Load watchdog: LoadUrl, the constructor and BtnReload_Click start it, and a finished
        /// load stops it. If it fires after 15 seconds, Timer_Tick shows the error layout.
        /// </summary>
        private DispatcherTimer Timer;
        /// <summary>
        /// Last URL built by LoadUrl, with the access token in its query string; BtnReload_Click
        /// compares it with the browser address to decide between reloading and navigating.
        /// </summary>
        private string _Url;
        /// <summary>
        /// Set to the most recently constructed window so other code can reach it statically.
        /// </summary>
        public static MainWindow Inst;
        /// <summary>
        /// Copied once from App.IsLecture at construction. It selects tray icon, popup sizes, help
        /// URL and whether the course and service checks run at all.
        /// </summary>
        private bool _IsLecture;
        /// <summary>
        /// When false, OnClosing cancels the close and sends the window to the tray. Only the
        /// private Close sets it, and OnClosing clears it again after letting one close through.
        /// </summary>
        private bool forceClose = false;
        /// <summary>
        /// Counts RELOAD requests from the page; it is never reset, so the cap in OnITSJSEvent
        /// applies for the window's whole life.
        /// </summary>
        private int ReloadCount = 0;
        /// <summary>
        /// Static, so the last tab selection carries over to a new MainWindow, for example after
        /// logging in again, and LoadUrl in the constructor then uses that route.
        /// </summary>
        private static OperationTypeModel currOperationType;

        #endregion 字段
        #region 构造函数

        /// <inheritdoc />
        public MainWindow()
        {
            // InitializeComponent must run first, because ChangeWindowWidth sizes ToolPane and
            // ButtonPane, which come from the XAML.
            InitializeComponent();
            ChangeWindowWidth();
            Inst = this;
            _IsLecture = App.IsLecture;

            InitialTray();

            // Other components listen for this message; REFRESH_USER_SERVICE in OnITSJSEvent sends
            // it again later.
            Messenger.Default.Send<string>(string.Empty, "MainWindow_Init");
            Messenger.Default.Register<WindowState>(this, "ChangeMainWindowState", ChangeWindowState);
            Messenger.Default.Register<string>(this, "ShowTipWindow", ShowTipWindow);

            this.StateChanged += Window_StateChanged;

            App.GetCurrentApp().LogoutCompleted += MainWindow_LogoutCompleted;
            App.GetCurrentApp().ErrorLogoutCompleted += MainWindow_ErrorLogoutCompleted;

            // The page reaches this object under the name ITSJS. It is registered before any
            // address is set so the first page load can bind it.
            ITSJS jsCallback = new ITSJS();
            jsCallback.On_ITSJS_Event += OnITSJSEvent;

            webView.LifeSpanHandler = new OpenPageSelf();
            webView.MenuHandler = new WebBrowserMenuHandler();
            webView.PreviewKeyDown += CustomWebBrowser_PreviewKeyDown;

            // Registration name and page-side name must match exactly; renaming either breaks
            // every page-to-desktop call routed to OnITSJSEvent.
            webView.JavascriptObjectRepository.Register("ITSJS", jsCallback);

            webView.FrameLoadEnd += WebView_FrameLoadEnd;
            webView.LoadingStateChanged += WebView_LoadingStateChanged;
            webView.DialogHandler = new CustomFileDialog();

            // The timer has to exist before LoadUrl on the next lines, because LoadUrl calls
            // Timer.Start.
            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromSeconds(15);
            Timer.Tick += Timer_Tick;

            LoadUrl();

            var accessToken = Account.Inst?.AccessToken;
            // Logs the full URL with every occurrence of the token text replaced by asterisks;
            // with no token, the URL is logged as it is.
            App.Log.Info(string.IsNullOrEmpty(accessToken) ? _Url : _Url.Replace(accessToken, "***"));
            webView.IsBrowserInitializedChanged += (s, args) =>
            {
                if (webView.IsBrowserInitialized)
                {
                    // SetPreference has to run on the CEF UI thread, so it is posted there once
                    // the browser reports it is initialized. Its success flag and error message
                    // are not read.
                    Cef.UIThreadTaskFactory.StartNew(delegate
                    {
                        var requestContext = webView.GetBrowser()?.GetHost().RequestContext;
                        string errorMessage;

                        var success = requestContext.SetPreference("profile.default_content_setting_values.plugins", 1,
                            out errorMessage);
                    });
                }
            };
            // Repeats the navigation LoadUrl already did. Setting the same Address again is a
            // no-op, so the Reload below is what forces a fresh load on an already initialized
            // browser.
            if (_Url != null)
            {
                webView.Address = _Url;
                // If the chromiumWebBrowser is already loaded then the Address DP
                // wo't trigger a load, so we'll handle it ourselves (otherwise this is a no-op)
                if (webView.IsBrowserInitialized)
                {
                    webView.Reload();
                }
                Timer.Start();
            }
            else
            {
                ShowError(true);
            }
            this.Closed += MainWindow_Closed;
            Loaded += MainWindow_Loaded;

            // Unloaded tears down tray, browser and messenger registrations. MainWindow_Closed
            // also destroys the tray icon, so DestroyNotifyIcon can run more than once.
            Unloaded += (sender, e) =>
            {
                DestroyNotifyIcon();
                DestroyCef();
                Messenger.Default.Unregister(this);
            };

            // Setting the index raises TypeList_SelectionChanged. Because currOperationType starts
            // null on first launch, the Ids differ and LoadUrl runs once more with item 0's route.
            TypeList.SelectedIndex = 0;
        }

        /// <summary>
        /// When a load finishes (IsLoading false), switches to the browser and stops the watchdog.
        /// The event is raised outside the WPF thread, so the changes are marshalled synchronously
        /// with Invoke.
        /// </summary>
        private void WebView_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.Browser.IsLoading)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    WaitLayout.Visibility = Visibility.Hidden;
                    webView.Visibility = Visibility.Visible;
                    ErrorLayout.Visibility = Visibility.Hidden;
                    Timer.Stop();
                }));
            }
        }



        #endregion 构造函数

        #region 方法

        /// <summary>
        /// Maximizes on small work areas: at 1366 px wide (at or below 1536) the window starts
        /// maximized, while at 1920 it keeps its Normal size from ChangeWindowWidth.
        /// </summary>
        private void InitWindowState()
        {
            Size size = SystemParameters.WorkArea.Size;

            if (size.Width <= 1536)
            {
                WindowState = WindowState.Maximized;
            }
        }
        /// <summary>
        /// Popups can only be positioned once layout has produced ActualHeight values. Example: a
        /// 200 px SidebarMenuGrid gives an offset of -100 in lecture mode.
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_IsLecture)
            {
                SidebarUserPop.VerticalOffset = -(SidebarMenuGrid.ActualHeight / 2);
            }
            else
            {
                SidebarUserPop.VerticalOffset = -(SidebarUserGrid.ActualHeight / 3);
            }

            // Lecture mode uses a taller and wider user popup (136x270 against 94x220).
            SidebarUserPop.Height = _IsLecture ? 136 : 94;
            SidebarUserPop.Width = _IsLecture ? 270 : 220;

            InitWindowState();
        }

        /// <summary>
        /// Unhooking LoadingStateChanged stops a late browser callback from touching controls after
        /// the window has closed.
        /// </summary>
        void MainWindow_Closed(object sender, EventArgs e)
        {
            webView.LoadingStateChanged -= WebView_LoadingStateChanged;
            DestroyNotifyIcon();
        }
        /// <summary>
        /// 销毁 托盘图标
        /// </summary>
        public void DestroyNotifyIcon()
        {
            // Wrapped in Invoke so it can be called from IPC and thread-pool callbacks, for
            // example IPCEventResponsecs_TeachingExitedEvent. Hiding before Dispose removes the
            // icon from the tray at once.
            Dispatcher.Invoke(() =>
            {
                if (notifyIcon != null)
                {
                    notifyIcon.Visible = false;
                    notifyIcon.Dispose();
                }
            });
        }
        /// <summary>
        /// Builds the start URL and navigates to it. Operation type Id 2 opens the synergy list
        /// route and every other Id, or none, opens the root route. Example: token abc in
        /// non-lecture mode gives LectureLocalWebUrl +
        /// "/#/?token=abc&amp;baseHost=&lt;host&gt;&amp;isLecture=false".
        /// </summary>
        void LoadUrl()
        {
            var route = "/#/";
            switch (currOperationType?.Id)
            {
                case 2:
                    route = "/#/synergy/list/-1";
                    break;
            }
            // bool.ToString gives "True" or "False", so it is lower-cased to match the
            // "true"/"false" the page reads.
            var lectureUrl = JalleRenUrl.LectureLocalWebUrl + $"{route}?token={Account.Inst?.AccessToken}&baseHost={SSOHelper.GetHost(JalleRenUrl.LectureUrl)}&isLecture={_IsLecture.ToString().ToLower()}";
            _Url = lectureUrl;
            // Only the base URL and route are logged, leaving out the query string that carries
            // the token.
            App.Log.Info(JalleRenUrl.LectureLocalWebUrl + route);
            if (_Url != null)
            {
                // Assigning the address the browser already has does not trigger a load, so an
                // explicit Reload is needed when the URL is unchanged, for example after a token
                // refresh.
                if (webView.Address == _Url && webView.IsBrowserInitialized)
                {
                    webView.Reload();
                }
                webView.Address = _Url;
                Timer.Start();
            }
            else
            {
                ShowError(true);
            }
        }

        /// <summary>
        /// Subscribes the browser mouse handler only on the first non-null region, so later regions
        /// just replace the stored one and never stack handlers. Null regions are ignored.
        /// </summary>
        private void OnDragHandlerRegionsChanged(System.Drawing.Region region)
        {
            if (region != null)
            {
                if (draggableRegion == null)
                {
                    webView.PreviewMouseLeftButtonDown += OnBrowserMouseLeftButtonDown;
                }
                draggableRegion = region;
            }
        }

        /// <summary>
        /// Region coordinates are in the browser's own space, so the press position is taken
        /// relative to webView before hit-testing; a hit starts a window drag and swallows the
        /// click.
        /// </summary>
        private void OnBrowserMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var pos = e.GetPosition(webView);
            if (draggableRegion.IsVisible((float)pos.X, (float)pos.Y))
            {
                Window.GetWindow(this).DragMove();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs after every WindowState change. It chooses the max/restore button image, runs the
        /// minimize or normal work, resizes the panes, and finally re-applies the state through
        /// ChangeWindowState.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            string imgUri = "/AlneTro;component/resources/svgs/max_Window.png";

            switch (WindowState)
            {
                //窗口状态正常
                case WindowState.Normal:
                    NormalFormOperations();
                    break;
                //窗口最小化
                case WindowState.Minimized:
                    MinimizeFormOperations();
                    break;
                //窗口最大化
                case WindowState.Maximized:
                    imgUri = "/AlneTro;component/resources/svgs/restore_Window.png";
                    NormalFormOperations();
                    break;
            }

            // Must run on each state change, because Normal and Maximized use different pane
            // sizes.
            ChangeWindowWidth();

            BtnMax.IconImageUri = imgUri;

            //同时调整需要的子窗体的状态(如标记界面)
            ChangeWindowState(WindowState);
        }

        /// <summary>
        /// 调整主窗口宽度
        /// </summary>
        private void ChangeWindowWidth()
        {
            // Pane sizes follow the work area. Example for 1920x1040 in Normal: width 1920/1.28 =
            // 1500, height 1040/1.08 ≈ 963, ButtonPane 1500-370 = 1130. Minimized leaves the sizes
            // untouched.
            Size size = SystemParameters.WorkArea.Size;

            switch (WindowState)
            {
                case WindowState.Normal:
                    //窗口正常时宽度为屏幕的80%，同时超出部分在按钮面板左侧显示
                    ToolPane.Width = size.Width / 1.28;
                    ToolPane.Height = size.Height / 1.08;

                    // The fixed 370 px leaves room beside ButtonPane within ToolPane in both
                    // states.
                    ButtonPane.Width = ToolPane.Width - 370;
                    break;
                case WindowState.Maximized:
                    //窗口最大化时宽度为屏幕宽度，同时超出部分在按钮面板左侧显示
                    ToolPane.Width = size.Width;
                    ToolPane.Height = size.Height;

                    ButtonPane.Width = ToolPane.Width - 370;
                    break;
            }
        }

        /// <summary>
        /// 退出登录完成后，返回登录界面
        /// </summary>
        private void MainWindow_LogoutCompleted()
        {
            // Invoke because LogoutCompleted is raised by the App and may come from another
            // thread.
            this.Dispatcher.Invoke(() =>
            {
                if (AlneTro.View.MarkerWindow.IsExistInst)
                {
                    AlneTro.View.MarkerWindow.Inst.Close();
                }

                // Unsubscribes before closing so this instance no longer reacts to logouts; a new
                // MainWindow subscribes its own handler.
                App.GetCurrentApp().LogoutCompleted -= MainWindow_LogoutCompleted;
                
                // this.Close here resolves to the private Close below, which logs out and sets
                // forceClose so OnClosing lets the window actually close.
                var loginWindow = new LoginWebWindow();
                this.Close();
                loginWindow.Show();
            });
        }
        /// <summary>
        /// 处理错误退出,不跳转登录界面
        /// </summary>
        private void MainWindow_ErrorLogoutCompleted()
        {
            // Cleans up without opening a login window: the marker window is closed, the tray icon
            // removed, and this handler detached so it runs once.
            this.Dispatcher.Invoke(() =>
            {
                if (AlneTro.View.MarkerWindow.IsExistInst)
                {
                    AlneTro.View.MarkerWindow.Inst.Close();
                }

                DestroyNotifyIcon();
                App.GetCurrentApp().ErrorLogoutCompleted -= MainWindow_ErrorLogoutCompleted;
            });
        }

        /// <summary>
        /// 加载页面开发者工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomWebBrowser_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // LeftCtrl+F12 only; right Ctrl does not count. DevTools open as a popup parented to
            // the browser's native window handle.
            if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) && Keyboard.IsKeyDown(System.Windows.Input.Key.F12))
            {
                var windowInfo = new WindowInfo();

                windowInfo.SetAsPopup(webView.GetBrowser().GetHost().GetWindowHandle(), "devTools");
                webView.ShowDevTools(windowInfo);
            }
        }
        /// <summary>
        /// Fires only when 15 seconds pass without a load finishing. It shows the error layout and
        /// stops, so it fires once per start.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ShowError(true);
            Timer.Stop();
        }

        /// <summary>
        /// true shows only the error layout; false shows the wait layout and the browser (the
        /// browser stays visible underneath the wait layout).
        /// </summary>
        private void ShowError(bool b)
        {
            WaitLayout.Visibility = b ? Visibility.Hidden : Visibility.Visible;
            webView.Visibility = b ? Visibility.Hidden : Visibility.Visible;
            ErrorLayout.Visibility = b ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Reacts only to main-frame loads of a real URL. Status 200 or 0 shows the browser, while
        /// any other code, such as 404 or 500, shows the error layout. BeginInvoke is used because
        /// CEF raises this off the WPF thread.
        /// </summary>
        private void WebView_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The browser may already be torn down by the time the queued action runs, so
                // nothing is touched then.
                if (webView.WebBrowser == null)
                {
                    return;
                }
                if (e.Url == null || "about:blank".Equals(e.Url) || !e.Frame.IsMain)
                {
                    return;
                }
                // Error image and text are set on every main-frame load, so they are ready
                // whenever the status below makes ErrorLayout visible.
                SetError(e.HttpStatusCode);
                WaitLayout.Visibility = Visibility.Hidden;
                ErrorLayout.Visibility = e.HttpStatusCode == 200 ||
                                         e.HttpStatusCode == 0
                    ? Visibility.Hidden
                    : Visibility.Visible;

                webView.Visibility = e.HttpStatusCode == 200 ||
                                     e.HttpStatusCode == 0
                    ? Visibility.Visible
                    : Visibility.Hidden;
                Timer.Stop();
            }));
        }

        /// <summary>
        /// The status code is not used; the same image and text are shown for every failure.
        /// </summary>
        private void SetError(int httpStatusCode)
        {
            img.Source = new BitmapImage(new Uri("/Resources/Images/request-failed.png", UriKind.Relative));
            tb.Text = "网络异常，";
        }

        /// <summary>
        /// 关闭按下,隐藏窗口到托盘
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            //不关闭直接隐藏最小化到托盘
            MinimizeWindow2Tray();
        }

        /// <summary>
        /// The tray menu has one item, which exits through exit_Click. Any failure, such as a
        /// missing icon file, only shows a message box, and the window keeps working without a tray
        /// icon.
        /// </summary>
        private void InitialTray()
        {
            try
            {
                this.components = new System.ComponentModel.Container();

                contextMenu = new ContextMenu();
                notifyIcon = new NotifyIcon(components);

                notifyIcon.Text = "示例网e备课";

                // Relative paths, so the .ico files are looked up relative to the process's
                // current directory.
                var iconName = (_IsLecture) ? @"Resources\Images\logo-lecture.ico" : @"Resources\Images\logo.ico";

                notifyIcon.Icon = new System.Drawing.Icon(iconName);
                notifyIcon.ContextMenu = contextMenu;
                notifyIcon.Visible = true;
                notifyIcon.MouseClick += notifyIcon_MouseClick;

                menuItem = new MenuItem();
                menuItem.Index = 0;
                menuItem.Text = "退出";
                menuItem.Click += exit_Click;
                contextMenu.MenuItems.AddRange(new MenuItem[] { menuItem });
            }
            catch (Exception e)
            {
                MessageBox.Show("初始化托盘出错：" + e.Message);
            }
        }



        /// <summary>
        /// Non-lecture only. Blocks the calling thread until the course query completes, then, if
        /// an interrupted course exists, asks the user whether to resume it.
        /// </summary>
        private void CheckCurriculum()
        {
            if (_IsLecture) return;
            CurriculumApi.Inst.GetCourseAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            if (CurriculumApi.Inst.IsExistTeachingCourse)
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ConfirmWindow confirmWindow = new ConfirmWindow("互动课堂遇到了点小问题，是否恢复您意外结束的课程？", "提示", "恢复课程", "不用了", true, true)
                    {
                        Owner = NewMainWindow.Inst
                    };
                    confirmWindow.ShowDialog();
                    // Resume: show the marker window, start the teaching client without UI if it
                    // is not running, then send it the course id so it shows that course.
                    if (confirmWindow.RetCode == ConfirmWindowRetCode.ENSURE)
                    {
                        Messenger.Default.Send<bool>(false, "ChangeMarkerDetailState");
                        MarkerWindow.Inst.InitAndShow(this);

                        if (!IPCHelper.TeachingIsRuning())
                        {
                            IPCHelper.StartNoUITeachingClientWithToken();
                        }

                        IPCHelper.MessageTeachingCurriculumIdAndShowUI(CurriculumApi.Inst.GetCourseId().ToString());
                    }
                    else
                    {
                        // Declining drops the stored course. The returned task is not awaited, so
                        // the dialog closes without waiting for removal.
                        CurriculumApi.Inst.RemoveCurriculumAsync().ConfigureAwait(false);
                    }
                }));
            }
        }

        private void exit_Click(object sender, EventArgs e)
        {
            quitApp();
        }

        /// <summary>
        /// While teaching, shutdown is deferred: the window is restored, the teaching client is
        /// told to end, and IPCEventResponsecs_TeachingExitedEvent shuts down once it reports it
        /// has exited. Otherwise the app shuts down at once.
        /// </summary>
        public void quitApp()
        {
            if (CurriculumApi.Inst.IsTeaching)
            {
                ChangeWindowState(WindowState.Normal);
                IPCHelper.EndTeaching();
                IPCEventResponsecs.TeachingExitedEvent += IPCEventResponsecs_TeachingExitedEvent;
            }
            else
            {
                DestroyNotifyIcon();

                App.GetCurrentApp().ApplicationShutdown();
            }
        }

        /// <summary>
        /// Detaches itself after shutting down, so a later TeachingExitedEvent does not trigger a
        /// second shutdown.
        /// </summary>
        void IPCEventResponsecs_TeachingExitedEvent()
        {
            DestroyNotifyIcon();

            App.GetCurrentApp().ApplicationShutdown();
            IPCEventResponsecs.TeachingExitedEvent -= IPCEventResponsecs_TeachingExitedEvent;
        }


        /// <summary>
        /// Left clicks only. While teaching runs, the click is forwarded as a message; otherwise it
        /// toggles between Minimized and Normal, and a maximized window is left as it is.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                //授课中，点击托盘跳转主界面
                if (IPCHelper.TeachingIsRuning())
                {
                    Messenger.Default.Send(true, "JumpCurriculumAction");
                }
                else
                {
                    //非授课，正常显示
                    if (WindowState == WindowState.Minimized)
                    {
                        ChangeWindowState(WindowState.Normal);
                    }
                    else if (WindowState == WindowState.Normal)
                    {
                        ChangeWindowState(WindowState.Minimized);
                    }
                }
            }
        }

        private void BtnMin_Click(object sender, RoutedEventArgs e)
        {
            //缩小窗口
            ChangeWindowState(WindowState.Minimized);
        }
        /// <summary>
        /// LoadUrl runs only when the selected item is an OperationTypeModel with a different Id,
        /// so reselecting the current type does not reload the page.
        /// </summary>
        private void TypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lst = sender as System.Windows.Controls.ListBox;
            if (lst != null)
            {
                var sel = lst.SelectedItem;
                if (sel != null)
                {
                    if (sel is OperationTypeModel && (sel as OperationTypeModel).Id != currOperationType?.Id)
                    {
                        currOperationType = sel as OperationTypeModel;
                        LoadUrl();
                    }
                }
            }
        }

        /// <summary>
        /// Minimizes first so the help page, opened in the external browser with an SSO URL, is not
        /// hidden behind the window. Lecture mode uses the lecture host's help route.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ChangeWindowState(WindowState.Minimized);
            string url = JalleRenUrl.ApiUrl + "/index.html#/platform/help";
            if (_IsLecture)
            {
                url = JalleRenUrl.LectureUrl + "/index.html#/help";
            }
            DataBaseInst.OpenWebBrowser(SSOHelper.GetLectureSSOUrl(url));
        }

        /// <summary>
        /// 修改窗口的状态
        /// </summary>
        /// <param name="state"></param>
        public void ChangeWindowState(WindowState state)
        {
            // WaitLayout is shown only on a real change; NormalFormOperations hides it about 500
            // ms later, while a minimized window keeps it. Assigning WindowState raises
            // Window_StateChanged, which calls back here with the same state, and that second call
            // does nothing visible.
            this.Dispatcher.Invoke(() =>
            {
                if (state != WindowState)
                {
                    WaitLayout.Visibility = Visibility.Visible;
                }
                switch (state)
                {
                    case WindowState.Normal:
                        {
                            this.WindowState = WindowState.Normal;
                        }
                        break;
                    case WindowState.Minimized:
                        {
                            this.WindowState = WindowState.Minimized;
                        }
                        break;
                    case WindowState.Maximized:
                        {
                            this.WindowState = WindowState.Maximized;
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// 最小化操作
        /// </summary>
        private void MinimizeFormOperations()
        {
            // Hides the marker window, reloads the page if the token is due for refresh, and
            // clicks the page's stopVideo and hiddenPreview elements so media does not keep
            // playing. The taskbar entry is hidden while the teaching client runs.
            this.Dispatcher.Invoke(() =>
            {

                MarkerWindow.Inst.Hide();

                WaitLayout.Visibility = Visibility.Visible;
                if (TokenManager.Inst.IsShouldRefresh())
                {
                    LoadUrl();
                }
                EvaluateScript("stopVideo");
                EvaluateScript("hiddenPreview");
                ShowInTaskbar = !JalleRen.IPC.MessageUtil.ClientRunningStatusUtil.TeachingIsRuning();
            });
        }

        /// <summary>
        /// 窗口正常，操作
        /// </summary>
        private void NormalFormOperations()
        {
            this.Dispatcher.Invoke(() =>
            {
                //显示标记界面
                CheckMarkerWindowShow();

                ShowInTaskbar = true;
            });
#pragma warning disable 4014 //延迟隐藏
            // Keeps the wait layout up briefly after restoring so the page can redraw; the delayed
            // hide is marshalled back with Invoke from the pool thread.
            Task.Delay(500).ContinueWith(_ =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    WaitLayout.Visibility = Visibility.Hidden;
                });
            });
#pragma warning restore 4014
        }
        /// <summary>
        /// 检查标记窗体到显示
        /// </summary>
        private void CheckMarkerWindowShow()
        {
            // The marker window is shown again only while a teaching course exists.
            if (CurriculumApi.Inst.IsExistTeachingCourse)
            {
                this.Dispatcher.Invoke(() =>
                {
                    MarkerWindow.Inst.InitAndShow(this);
                });
            }
        }

        /// <summary>
        /// 授课界面的 显示/隐藏 处理
        /// </summary>
        private void MinimizeWindow2Tray()
        {
            // The close button and OnClosing both end here: the window is minimized, dropped from
            // the taskbar and the marker window hidden, leaving only the tray icon.
            ChangeWindowState(WindowState.Minimized);

            ShowInTaskbar = false;

            MarkerWindow.Inst.Hide();
        }

        /// <summary>
        /// Minimizes before opening the personal-center page in the external browser through an SSO
        /// URL.
        /// </summary>
        private void User_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ChangeWindowState(WindowState.Minimized);
            string url = JalleRenUrl.ApiUrl + "/ucenter/#/personal";
            DataBaseInst.OpenWebBrowser(SSOHelper.GetSSO(url));
        }

        /// <summary>
        /// Work area plus 14 px, for example 1920x1040 gives MaxWidth 1934 and MaxHeight 1054.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;

            MaxWidth = rect.Width + 14;
            MaxHeight = rect.Height + 14;
        }

        /// <summary>
        /// Entry point for page requests through ITSJS; it runs on a CEF thread, so UI work is
        /// queued with BeginInvoke. An event name that is not an ITSJSEVENT member makes Enum.Parse
        /// throw, and the catch hides the mask.
        /// </summary>
        private void OnITSJSEvent(string ev, JObject jo)
        {
            try
            {
                App.Log.Info("进行操作");

                // The loading mask is shown before the event is parsed. Every branch, including
                // the catch, must hide it again, or the page stays covered. The OPEN_FILE_IN_PPT
                // download path hides it after success or failure.
                Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Visible; }));

                ITSJSEVENT itjsevent = (ITSJSEVENT)Enum.Parse(typeof(ITSJSEVENT), ev);
                string url = jo["url"]?.ToObject<string>();

                if (!string.IsNullOrEmpty(url))
                {
                    App.Log.Info("地址：" + url);
                }

                // switch (true) with when guards works as an if/else chain: the first matching
                // event runs, and an event with no case leaves the mask shown.
                switch (true)
                {
                    //下载资源
                    case true when ITSJSEVENT.DOWNLOAD_FILE.Equals(itjsevent):
                        App.Log.Info("下载文件");
                        {
                            // Without fileName, the name is built from the URL's last extension:
                            // ".../a.pptx" gives the fixed prefix plus ".pptx". A URL with no "."
                            // makes Substring(-1) throw, which the outer catch handles.
                            string fileName = jo["fileName"]?.ToObject<string>();

                            if (string.IsNullOrEmpty(fileName))
                            {
                                var extension = url.Substring(url.LastIndexOf("."));
                                fileName = "备课文件" + extension;
                            }

                            // Replace changes every ".paper" in the name, not only the ending.
                            if (fileName.EndsWith(".paper"))
                            {
                                fileName = fileName.Replace(".paper", ".docx");
                            }

                            string extension2 = "";
                            // DefaultExt takes the extension without its dot: "report.docx" gives
                            // "docx". A name with no dot leaves it empty.
                            if (fileName.Contains("."))
                            {
                                extension2 = fileName.Substring(fileName.LastIndexOf(".")).Trim('.');
                            }

                            App.Log.Info("下载地址：" + fileName);

                            this.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                var sfd = new Microsoft.Win32.SaveFileDialog();

                                sfd.FileName = fileName;
                                sfd.AddExtension = true;
                                sfd.DefaultExt = extension2;

                                // Cancelling the dialog hides the mask here; a confirmed save
                                // hands the mask over to DownloadProcess, which hides it when
                                // done.
                                if (sfd.ShowDialog() == true)
                                {
                                    App.Log.Info("开始下载");
                                    string saveFile = sfd.FileName;

                                    //创建文件
                                    DownloadProcess(url, saveFile);
                                }
                                else
                                {
                                    loadMask.Visibility = Visibility.Hidden;
                                }
                            }));
                        }
                        break;
                    //在PPT中打开文件
                    case true when ITSJSEVENT.OPEN_FILE_IN_PPT.Equals(itjsevent):
                        App.Log.Info("打开文件");
                        {
                            string id = jo["id"]?.ToString();
                            string title = jo["title"]?.ToString();
                            string downloadURL = jo["downloadURL"]?.ToString();
                            string extension = jo["extension"]?.ToString();
                            string mime = jo["mime"]?.ToString();

                            string filePath = null;

                            // The file is cached under a folder named by id, so id and extension
                            // go through IsPathSegment, which rejects "." , ".." and invalid
                            // file-name characters before they form the path.
                            if (!string.IsNullOrEmpty("lid") && !string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(downloadURL)
                                && IsPathSegment(id) && IsPathSegment(extension))
                            {
                                var fileName = ValvoroUtil.GetFileNameByTitle(title);
                                var dir = ValvoroUtil.GetAlneTroDir("BkResources\\" + id);

                                // Example: id 42, title T and extension pptx give
                                // <dir>\BkResources\42 plus "\" + the name from GetFileNameByTitle
                                // + ".pptx".
                                filePath = dir + "\\" + fileName + "." + extension;

                                // The registry value must be written before the file opens,
                                // because it carries the tokens SetRegedit stores for this id.
                                SetRegedit(id, id); //reg文件注册

                                // A cached copy is opened directly; otherwise DownloadFile fetches
                                // it first. Exceptions in DownloadFile before the pool hand-off
                                // end in the outer catch.
                                if (ValvoroUtil.Exists(filePath))//打开文件
                                {
                                    OpenFile(id, filePath, mime);
                                }
                                else
                                {
                                    DownloadFile(id, downloadURL, filePath, mime); //下载文件
                                }
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                            }
                        }
                        break;
                    //打开新的界面/网页
                    case true when ITSJSEVENT.OPEN_WEB_PAGE.Equals(itjsevent):
                        {
                            // {"url":"http://www.baidu.com","timestamp":"1553241658"}
                            //是否已经登录
                            bool isLogin = false;
                            string isLoginStr = jo["isLogin"]?.ToObject<string>();
                            if (!string.IsNullOrEmpty(isLoginStr) && bool.TryParse(isLoginStr, out isLogin))
                            {

                            }
                            // The page URL is handed to WebBrowserHelper as it is; isLoginStr does
                            // not change which URL is opened.
                            WebBrowserHelper.OpenWebBrowser(url);

                            Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                            break;
                        }
                    case true when ITSJSEVENT.START_TEACHING.Equals(itjsevent):
                        {
                            App.Log.Info("开始授课");

                            // Here "url" holds JSON text of the resource, not an address. A
                            // missing key makes ToString throw on null, which ends in the catch.
                            var strUrl = jo["url"].ToString();
                            LessonPreparationResourcesModel model = JsonConvert.DeserializeObject<LessonPreparationResourcesModel>(strUrl);

                            // Null or empty text fields become string.Empty, so the model sent
                            // over IPC has no null strings.
                            var input = new CreateCurricumInputModel()
                            {
                                ResourcesId = model.Id,
                                ResourcesName = string.IsNullOrEmpty(model.Name) ? string.Empty : model.Name,
                                ResourcesType = string.IsNullOrEmpty(model.Extension) ? string.Empty : model.Extension,
                                MaterialId = model.MaterialId,
                                MaterialTypeEnum = string.IsNullOrEmpty(model.MaterialTypeEnum) ? string.Empty : model.MaterialTypeEnum,
                                PaperTypeEnum = string.IsNullOrEmpty(model.PaperTypeEnum) ? string.Empty : model.PaperTypeEnum,
                                CanTest = model.CanTest
                            };

                            // An existing course is resumed with this resource. Otherwise a new
                            // course input is filled from the textbook and catalog node, cached in
                            // ModelDataCache and sent to create a course.
                            if (CurriculumApi.Inst.IsExistTeachingCourse)
                            {
                                App.Log.Info("直接跳转");
                                JumpTeaching(input);
                            }
                            else
                            {
                                App.Log.Info("创建授课");
                                if (model.Textbook != null)
                                {
                                    input.CourseId = model.Textbook.CourseId;

                                    input.StageId = model.Textbook.StageId;
                                    input.SubjectId = model.Textbook.SubjectId;
                                    input.SubjectName = model.Textbook.SubjectName;
                                    input.TextbookId = model.Textbook.TextbookId;
                                    input.TextbookName = model.Textbook.Volume;
                                    input.TextbookVersionId = model.Textbook.VersionId;
                                    input.TextbookversionName = model.Textbook.VersionName;
                                }

                                if (model.Node != null)
                                {
                                    input.CatalogId = model.Node.Id;
                                    input.CatalogName = model.Node.Name;
                                    input.CatalogPath = model.Node.Path;
                                    input.CatalogNamePath = model.Node.NamePath;
                                }

                                ModelDataCache.Inst.CreateCurricumInput = input;

                                CreateTeaching(input);
                            }
                        }
                        break;
                    //预览文件
                    case true when ITSJSEVENT.PREVIEW_FILE.Equals(itjsevent):
                        {
                            App.Log.Info("预览文件");
                            bool open = true;
                            // The flag is inverted: isOpen "true" (any casing) sends false to
                            // ChangeButtonState, and a missing or other value sends true.
                            string isOpen = jo["isOpen"]?.ToObject<string>();
                            if (!string.IsNullOrEmpty(isOpen) && isOpen.ToUpper().Equals("TRUE"))
                            {
                                open = false;
                            }
                            Messenger.Default.Send(open, "ChangeButtonState");
                            Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                        }
                        break;
                    case true when ITSJSEVENT.RELOAD.Equals(itjsevent):
                        {
                            // The number of page-requested reloads is capped: after 11 reloads the
                            // request is logged and ignored. The count is never reset, and the
                            // mask is hidden in that branch as well.
                            if (ReloadCount > 10)
                            {
                                App.Log.Error($"重载页面过多不再重载ReloadCount:{ReloadCount}");
                                Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                            }
                            else
                            {
                                ReloadCount++;
                                // LoadUrl runs on the dispatcher because it touches webView and
                                // the timer.
                                Dispatcher.BeginInvoke((Action)(() => { LoadUrl(); loadMask.Visibility = Visibility.Hidden; }));
                            }
                            break;
                        }
                    case true when ITSJSEVENT.UPDATE_ICON_COLOR.Equals(itjsevent):
                        {
                            System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
                            string colorStr = jo["color"]?.ToObject<string>();
                            // The page gives a colour string, for example "#FF0000", which becomes
                            // A=255, R=255, G=0, B=0; these components build the WPF colour for
                            // the three caption buttons.
                            var color = (System.Drawing.Color)converter.ConvertFromString(colorStr);
                            Dispatcher.BeginInvoke((Action)(() =>
                            {
                                var otherColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                                BtnMax.Color = otherColor;
                                BtnMin.Color = otherColor;
                                BtnClose.Color = otherColor;
                                loadMask.Visibility = Visibility.Hidden;
                            }));
                            break;
                        }
                    case true when ITSJSEVENT.REFRESH_USER_SERVICE.Equals(itjsevent):
                        {
                            // Reloads the user services, then resends MainWindow_Init so listeners
                            // rebuild from the new data.
                            Account.Inst?.GetCurrentUserServices();
                            Messenger.Default.Send<string>(string.Empty, "MainWindow_Init");
                            Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                            break;
                        }
                    case true when ITSJSEVENT.OPEN_TAB.Equals(itjsevent):
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The whole payload is read as a tab item so its OperationType picks
                            // the tab.
                            var item = JsonConvert.DeserializeObject<ChromeTabItemViewModel>(jo.ToString());
                            var type = item.OperationType;

                            switch (type)
                            {
                                case OperationTypeEnum.JX:
                                    // Setting the index raises TypeList_SelectionChanged, which
                                    // may already call LoadUrl; assigning the page's url right
                                    // after replaces that navigation.
                                    TypeList.SelectedIndex = 1;
                                    webView.Address = url;
                                    break;
                                default:
                                    TypeList.SelectedIndex = 0;
                                    // The default case may load twice, once from the selection
                                    // change if the type changed and once here.
                                    LoadUrl();
                                    break;
                            }

                            // currOperationType is reset from the selection so later LoadUrl calls
                            // use this tab's route.
                            var clicktype = TypeList.SelectedItem as OperationTypeModel;
                            if (clicktype != null)
                            {
                                currOperationType = clicktype;
                            }

                            loadMask.Visibility = Visibility.Collapsed;
                        }));
                        break;

                }
            }
            catch (Exception ex)
            {
                // Every failure inside the handler ends here. The mask is hidden and the exception
                // logged, and the page gets no error reply.
                Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                System.Console.WriteLine(ex);
                App.Log.Error("OnITSJSEvent", ex);
            }
        }

        /// <summary>
        /// ResourcesId &lt;= 0 means no specific resource: the client is told the course id and to
        /// start teaching. A positive id starts teaching with that resource as a preview document.
        /// </summary>
        private void JumpTeaching(CreateCurricumInputModel model)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                loadMask.Visibility = Visibility.Hidden;

                IPCHelper.TeachingRun();

                if (model.ResourcesId <= 0)
                {
                    //授课
                    IPCHelper.MessageTeachingCurriculumIdAndShowUI(CurriculumApi.Inst.GetCourseId().ToString());
                    IPCHelper.MessageTeachingClientStartTeaching();
                }
                else
                {
                    //备课授课
                    IPCHelper.StartTeachingAndPreviewDocument(model.Convert2Document());
                }
            }));
        }

        /// <summary>
        /// IPCHelper.CreateCurricumAndStartTeaching takes the filled model on the UI thread after
        /// the mask is hidden.
        /// </summary>
        private void CreateTeaching(CreateCurricumInputModel model)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                loadMask.Visibility = Visibility.Hidden;

                IPCHelper.CreateCurricumAndStartTeaching(model);
            }));
        }

        /// <summary>
        /// Returns true for null or empty. Otherwise it is false for "." , ".." or anything
        /// containing a character GetInvalidFileNameChars lists, such as a slash.
        /// </summary>
        private static bool IsPathSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            return value != "." && value != ".." && value.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Writes one value named key under the current user's hive, for example
        /// lectureId=42&amp;access_token=...&amp;refresh_token=...&amp;expires_in=&lt;timestamp&gt;,
        /// creating the key if needed. Errors from RefreshAddInToken are only logged, but registry
        /// errors propagate to the caller.
        /// </summary>
        private void SetRegedit(string key, string lid)
        {
            string _value = string.Format("lectureId={0}&access_token={1}&refresh_token={2}&expires_in={3}",
                lid,
                TokenManager.Inst.GetAccessToken(),
                TokenManager.Inst.GetRefreshToken(),
                TokenManager.Inst.GetExpireTimeStamp());

            string regeditPath = @"Software\ValvoroSoft\PrepareLesson\SET";

            RegistryKey registry = Registry.CurrentUser.OpenSubKey(regeditPath, true);
            if (registry == null)
            {
                registry = Registry.CurrentUser.CreateSubKey(regeditPath, true);
            }

            registry.SetValue(key, _value);
            try
            {
                TokenManager.Inst.RefreshAddInToken();
            }
            catch (Exception ex)
            {
                App.Log.Error("更新addintoken出现错误", ex);
            }
        }

        private void DownloadFile(string lid, string url, string filePath, string mime)
        {
            // Request and response headers are handled on the calling thread; only the body copy
            // moves to the thread pool, so the page callback is released once the response
            // arrives.
            var web = System.Net.WebRequest.Create(url);
            var response = web.GetResponse();

            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    //创建文件
                    using (System.IO.Stream resStream = response.GetResponseStream())
                    using (System.IO.Stream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create))
                    {
                        // Copies in 1024-byte chunks until Read returns 0, the end of the stream.
                        // FileMode.Create overwrites any earlier partial file.
                        byte[] bt = new byte[1024];

                        int size = resStream.Read(bt, 0, bt.Length);

                        while (size > 0)
                        {
                            fileStream.Write(bt, 0, size);

                            size = resStream.Read(bt, 0, bt.Length);
                        }
                    }
                    // OpenFile is called from the pool thread, and the mask and tips are
                    // marshalled inside it. If the copy fails, the mask is hidden, the partial file
                    // is removed and a tip is shown.
                    OpenFile(lid, filePath, mime);
                    Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                }
                catch (Exception ex)
                {
                    App.Log.Error("下载文件失败：", ex);
                    Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
                    // The partial file is deleted so the existence check in OnITSJSEvent does not
                    // open a truncated copy next time; a failed delete is ignored.
                    try { System.IO.File.Delete(filePath); } catch (Exception) { }
                    ShowTipWindow("下载文件失败，请重试");
                }
            });
        }
        /// <summary>
        /// Opens by mime: "ppt" and "doc" go to OfficeFileHandler, and any other value only hides
        /// the mask. A non-empty result string from the handler is shown as a tip.
        /// </summary>
        private void OpenFile(string lid, string downloadFilePath, string mime)
        {
            if (!string.IsNullOrEmpty(downloadFilePath))
            {
                if (!System.IO.File.Exists(downloadFilePath))
                {
                    ShowTipWindow("找不到要编辑的文件，请重试");
                    return;
                }

                Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));

                if ("ppt".Equals(mime))
                {
                    string result = OfficeFileHandler.Inst.OpenPPT(lid, downloadFilePath);
                    if (!string.IsNullOrEmpty(result))
                    {
                        ShowTipWindow(result);
                    }
                }
                else if ("doc".Equals(mime))
                {
                    string result = OfficeFileHandler.Inst.OpenWord(lid, downloadFilePath);
                    if (!string.IsNullOrEmpty(result))
                    {
                        ShowTipWindow(result);
                    }
                }
            }
            else
            {
                Dispatcher.BeginInvoke((Action)(() => { loadMask.Visibility = Visibility.Hidden; }));
            }
        }

        private void DownloadProcess(string url, string filePath)
        {
            // The download dialog is modal, so the mask hide at the end runs only after it closes,
            // whatever the outcome, including exceptions.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    var win = new DownloadWindow(url, filePath, true)
                    {
                        Owner = Application.Current.MainWindow
                    };

                    win.ShowDialog();

                    // downOk is read after ShowDialog returns; the success toast is shown only
                    // when the download window reports completion.
                    if (win.downOk)
                    {
                        App.Log.Info("下载完成");
                        var toast = new TipWindow(TipOptions.GetTipOption(TipType.SUCCESS, "下载完成", Sizes.Medium, Theme.LIGHT, 2500));
                        toast.Show(this);
                    }
                }
                catch (Exception ex)
                {
                    App.Log.Error("下载失败" + ex.Message);
                }
                loadMask.Visibility = Visibility.Hidden;
            }));
        }
        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            // Same address: Reload(true) bypasses the cache. Different address: navigating to
            // _Url. Both show the wait layout and restart the 15-second watchdog.
            if (_Url != null && webView.Address == _Url)
            {
                webView.GetBrowser()?.Reload(true);
                ShowError(false);
                Timer.Start();
            }
            else if (_Url != null)
            {
                webView.Address = _Url;
                ShowError(false);
                Timer.Start();
            }
            else
            {
                ShowError(true);
            }
        }
        #region 显示服务信息

        /// <summary>
        /// Non-lecture startup runs after first render: the mask covers the page, the course query
        /// starts at once, and the service dialogs run. The query result is then awaited and
        /// CheckCurriculum runs on the UI thread.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {

            if (!_IsLecture)
            {
                loadMask.Visibility = Visibility.Visible;

                var getCourseTask = CurriculumApi.Inst.GetCourseAsync();

                ShowServiceInfoWindowAsync().ContinueWith(task =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        loadMask.Visibility = Visibility.Hidden;

                        // The task started before the service dialogs is finished here; an
                        // exception from it would surface in this call.
                        getCourseTask.GetAwaiter().GetResult();

                        CheckCurriculum();
                    });
                });
            }

        }

        /// <summary>
        /// A warning toast shown for 2500 ms; Invoke lets pool threads, such as the DownloadFile
        /// failure path, call it.
        /// </summary>
        private void ShowTipWindow(string tipMessage)
        {
            this.Dispatcher.Invoke(() =>
            {
                TipWindow toast = new TipWindow(TipOptions.GetTipOption(TipType.WARNING, tipMessage, Sizes.Medium, Theme.LIGHT, 2500));
                toast.Show(this);
            });
        }

        /// <summary>
        /// 退出应用程序
        /// </summary>
        private void Close()
        {
            // Inside this class, Close calls resolve to this method rather than Window.Close. A
            // failed logout is logged and tried once more; a second failure propagates after the
            // finally block closes the window.
            try
            {
                Account.Inst?.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                App.Log.Error("退出问题：" + e.Message);
                Account.Inst?.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }
            finally
            {
                //必须要强制关闭，否则主界面会阻塞退出操作，而主界面无法弹出消息窗体，因此会导致假死状态
                forceClose = true;

                base.Close();
            }
        }

        /// <summary>
        /// Any close not started by the private Close, such as Alt+F4, is cancelled and the window
        /// goes to the tray. Clearing forceClose means the next close is intercepted again.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!forceClose)
            {
                e.Cancel = true;
                MinimizeWindow2Tray();
            }
            else
            {
                forceClose = false;
            }
        }

        #endregion

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return base.OnCreateAutomationPeer();
        }

        private void DestroyCef()
        {
            // The IsDisposed check stops a second teardown when Unloaded is raised again.
            // CloseBrowser(true) force-closes without asking the page first.
            if (!webView.IsDisposed)
            {
                App.Log.Info("销毁cef");
                webView.CloseDevTools();
                webView.GetBrowser()?.CloseBrowser(true);
                webView.Dispose();
            }
        }


        private void MainWindow_OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Presses inside the browser are left to the page so clicks and selection keep
                // working; only the window chrome drags.
                if (e.Source is ChromiumWebBrowser)
                {
                    return;
                }
            }
            catch (Exception)
            {
            }
            // DragMove returns when the button is released, and the marker window is then moved to
            // the window's new top-left corner.
            this.DragMove();

            if (MarkerWindow.IsExistInst)
            {
                MarkerWindow.Inst.Left = this.Left;
                MarkerWindow.Inst.Top = this.Top;
            }
        }

        private void SidebarMenu_Click(object sender, RoutedEventArgs e)
        {
            // Closing before reopening makes the popup open again even if it was already open, and
            // the other popup is closed so only one shows.
            SidebarUserPop.IsOpen = false;
            SidebarMenuPop.IsOpen = false;
            SidebarMenuPop.IsOpen = true;
        }

        private void SignOut_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            quitApp();
        }

        /// <summary>
        /// Like quitApp, but ends in logout instead of shutdown: the stored teaching course is
        /// removed before App.Logout, either at once or after the teaching client reports it
        /// exited.
        /// </summary>
        private void ChangeUser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CurriculumApi.Inst.IsTeaching)
            {
                ChangeWindowState(WindowState.Normal);
                IPCHelper.EndTeaching();
                IPCEventResponsecs.TeachingExitedEvent += IPCEventResponsecs_TeachingExitedEvent1;
            }
            else
            {
                CurriculumApi.Inst.RemoveTeachingCourse();
                App.GetCurrentApp().Logout();
            }
        }
        /// <summary>
        /// Detaches itself after logging out so a later exit event does not log out again.
        /// </summary>
        void IPCEventResponsecs_TeachingExitedEvent1()
        {
            CurriculumApi.Inst.RemoveTeachingCourse();
            App.GetCurrentApp().Logout();
            IPCEventResponsecs.TeachingExitedEvent -= IPCEventResponsecs_TeachingExitedEvent1;
        }
        /// <summary>
        /// Tells the page a file drag left the browser by calling its window.fileDragLeave
        /// function; nothing happens if the browser is not created.
        /// </summary>
        private void Browser_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            var vScript = "window.fileDragLeave()";
            webView.GetBrowser()?.MainFrame.EvaluateScriptAsync(vScript, "about:blank");
        }

        private void BtnMax_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                ChangeWindowState(WindowState.Normal);
            }
            else
            {
                ChangeWindowState(WindowState.Maximized);
            }
        }

        /// <summary>
        /// Shows the renewal dialog first and the introduce dialog second, each awaited so they
        /// never overlap. Nothing shows when there are no services or no EKT service.
        /// </summary>
        private async Task ShowServiceInfoWindowAsync()
        {
            // ConfigureAwait is not applied here, so the code after this await resumes on the
            // caller's context; the awaits below resume on the thread pool.
            var userServices = await Account.Inst.GetUserServiceAsync(false);
            if (userServices == null)
            {
                return;
            }

            var ektService = userServices.FirstOrDefault(us => us.ProductType == UserServiceProductType.EKT.ToString());
            if (ektService == null)
            {
                return;
            }
            await ShowServiceRenewalWindowAsync(ektService).ConfigureAwait(false);

            await ShowServiceIntroduceWindowAsync(ektService).ConfigureAwait(false);
        }

        private async Task ShowServiceRenewalWindowAsync(UserService ektService)
        {
            // Only near expiry: with a threshold of 7, LeftDay 3 continues and LeftDay 10 returns.
            if (ektService.LeftDay > Properties.Settings.Default.NumberOfDaysWillRemindServiceRenewal)
            {
                return;
            }

            var apiResult = await ApiClientHelper.Default.GuideApi.QueryUserGuideAsync(AlneTro.Properties.Settings.Default.EktServiceExpirationReminderId, false, ektService.EndDate).ConfigureAwait(false);

            // Display in the result body decides whether the reminder is shown. The dialog is
            // modal and created through Invoke, because this code runs on a pool thread after
            // ConfigureAwait(false).
            if (apiResult.BizSuccess && apiResult.Body != null && apiResult.Body.Display)
            {
                this.Dispatcher.Invoke(() =>
                {
                    AlneTro.ViewModel.ViewModelLocator.ServiceRenewalViewModel.SetData(Account.Inst.TeacherName, ektService);

                    new ServiceRenewalWindow()
                    {
                        Owner = this
                    }.ShowDialog();
                });
            }
        }


        private async Task ShowServiceIntroduceWindowAsync(UserService ektService)
        {
            // A product value that does not parse as EKTServiceType returns null, and no dialog is
            // shown.
            EKTServiceType? ektServiceType = EnumUtil.TryParseOrDefaultNull<EKTServiceType>(ektService.EktProductEnum);

            if (ektServiceType == null)
            {
                return;
            }

            // EKT_CXB uses its own guide id; every other parsed value uses the other guide id.
            var guidId = (ektServiceType == EKTServiceType.EKT_CXB)
                ? AlneTro.Properties.Settings.Default.EktCxbServiceIntroduceGuidId
                : AlneTro.Properties.Settings.Default.EktHdbServiceIntroduceGuidId;

            var apiResult = await ApiClientHelper.Default.GuideApi.QueryUserGuideAsync(guidId, false, null).ConfigureAwait(false);

            if (apiResult.BizSuccess && apiResult.Body != null && apiResult.Body.Display)
            {
                this.Dispatcher.Invoke(() =>
                {
                    new ServiceIntroduceWindow(ektServiceType.Value)
                    {
                        Owner = this
                    }.ShowDialog();
                });
            }
        }
        #endregion

        private void FeedBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks the page element with id feedBack, so the page handles the feedback flow.
            EvaluateScript("feedBack");
        }

        private void SidebarUser_Click(object sender, RoutedEventArgs e)
        {
            SidebarMenuPop.IsOpen = false;
            SidebarUserPop.IsOpen = false;
            SidebarUserPop.IsOpen = true;
        }

        private void UpdateVipBtn_Click(object sender, RoutedEventArgs e)
        {
            EvaluateScript("updateVipBtn");
            SidebarMenuPop.IsOpen = false;
            SidebarUserPop.IsOpen = false;
        }

        /// <summary>
        /// Clicks a page element by id if it exists: "feedBack" runs if
        /// (document.getElementById('feedBack')){ document.getElementById('feedBack').click() }.
        /// The id is inserted as it is, so callers pass plain literal ids without quotes.
        /// </summary>
        private void EvaluateScript(string documentId)
        {

            var script = "if (document.getElementById('" + documentId + "')){" +
                $" document.getElementById('{documentId}').click() " +
                "}";

            webView.GetBrowser()?.MainFrame?.EvaluateScriptAsync(script, "about:blank");
        }
        /// <summary>
        /// 反馈日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorFeedBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a TeacherId that parses as an int starts log feedback; otherwise nothing
            // happens. The upload runs with Task.Run, and tips are marshalled back through Invoke.
            if (int.TryParse(Account.Inst.TeacherId, out int userId))
            {
                Task.Run(() => FeedbackManager.InvokeLogFeedbackAsync(userId, (status, fileName, progress) =>
                {
                    // Only statuses ordered after Packaging are shown, as an error tip that
                    // uses the status description.
                    if (status > FeedbackStatus.Packaging)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            var tipOption = TipOptions.GetTipOption(TipType.ERROR, status.GetDescription(), Theme.LIGHT, 2500);
                            new TipWindow(tipOption).Show(this);
                        });
                    }
                }));
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // LeftCtrl+F9 toggles the feedback button between Visible and Collapsed.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.F9))
            {
                var visibility = Error_FeedBack.Visibility;
                Error_FeedBack.Visibility = visibility == Visibility.Visible
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
        }

        /// <summary>
        /// Public and wrapped in Invoke so other code can show or hide the load mask from any
        /// thread; it shows the mask when no argument is given.
        /// </summary>
        public void ChangeLoadVisible(Visibility visibility = Visibility.Visible)
        {
            Dispatcher.Invoke(() =>
            {
                this.loadMask.Visibility = visibility;
            });
        }

        private void ExchangeRwards_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the menu popup before clicking the page's exchangeRwards element so the popup
            // does not cover the page.
            SidebarMenuPop.IsOpen = false;
            EvaluateScript("exchangeRwards");
        }
    }
}
