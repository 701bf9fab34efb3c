using System;
using System.Drawing;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using JalleRen.Check;
using JalleRen.Controls.CustomWebBrowser;
using JalleRen.Controls.Enum;
using JalleRen.Controls.ViewModel;
using JalleRen.Core;
using JalleRen.Core.Configration;
using JalleRen.Core.Engine;
using JalleRen.IPC;
using JalleRen.Model;
using JalleRen.Model.ServerModel.ResultStatus;
using AlneTro.Converter;
using AlneTro.Core;
using AlneTro.Core.Dto;
using AlneTro.Core.Helpers;
using AlneTro.IPC;
using AlneTro.IPC.IPCCommands;
using AlneTro.Managers;
using AlneTro.Model;
using AlneTro.View;
using AlneTro.Widgets;
using AlneTro.Widgets.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalleRen.Controls.Controls;
using JalleRen.Check.Extensions;
using JalleRen.Check.Service;
using GalaSoft.MvvmLight.Messaging;
using MethodResult = JalleRen.Core.MethodResult;
using JalleRen.Core.Managers;
using JalleRen.Service;
using JalleRen.IPC.MessageModels;
using JalleRen.IPC.MessageUtil;
using JalleRen.Check.Model;
using JalleRen.Controls.MessageTips;
using System.Threading.Tasks;
using System.Windows.Automation.Peers;
using Application = System.Windows.Application;
using CefSharp;
using CefSharp.Wpf;
using System.Windows.Media;
using AlneTro.View.Loading;
using JalleRen.Controls.Core.Enums;
using JalleRen.Service.Manager;
using JalleRen.Core.Extensions;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace AlneTro
{
    /// <summary>
    ///     MainWindow.xaml 的交互逻辑
    /// </summary>

    public partial class MainWindow
    {
        /// <summary>
        /// 托盘
        /// </summary>
        private NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItem;
        private System.ComponentModel.IContainer components;

        private static OperationTypeModel currOperationType;

        private Region draggableRegion;

        // 定时器，用户加载超时时间
        DispatcherTimer Timer;

        // 当前加载地址
        private string _Url;

        public static MainWindow Inst;

        private bool _IsLecture;

        private int ReloadCount;

        #region 构造函数
        public MainWindow()
        {
            InitializeComponent();
            ChangeWindowWidth();
            Inst = this;
            _IsLecture = App.IsLecture;
            InitialTray();
            
            // Other parts listening on this channel are told the main window is being built,
            // before this window registers its own handlers.
            Messenger.Default.Send(string.Empty, "MainWindow_Init");
            Messenger.Default.Register<WindowState>(this, "ChangeMainWindowState", ChangeWindowState);
            Messenger.Default.Register<string>(this, "ShowTipWindow", ShowTipWindow);
            StateChanged += Window_StateChanged;
            App.GetCurrentApp().LogoutCompleted += MainWindow_LogoutCompleted;
            App.GetCurrentApp().ErrorLogoutCompleted += MainWindow_ErrorLogoutCompleted;

            var jsObj = new ITSJS();
            jsObj.On_ITSJS_Event += OnITSJSEvent;

            webView.LifeSpanHandler = new OpenPageSelf();
            webView.MenuHandler = new WebBrowserMenuHandler();
            webView.PreviewKeyDown += CustomWebBrowser_PreviewKeyDown;
            // The page reaches the client through the object named "ITSJS". Its events arrive in
            // OnITSJSEvent, often off the UI thread, which is why that method dispatches its UI
            // work.
            webView.JavascriptObjectRepository.Register("ITSJS", jsObj, false, BindingOptions.DefaultBinder);
            webView.FrameLoadEnd += WebView_FrameLoadEnd;
            webView.LoadingStateChanged += WebView_LoadingStateChanged;
            webView.DialogHandler = new CustomFileDialog();
            Timer = new DispatcherTimer();
            // If a load has not finished within 15 seconds, Timer_Tick replaces the page with the
            // error layout. Every successful load path stops the timer.
            Timer.Interval = TimeSpan.FromSeconds(15);
            Timer.Tick += Timer_Tick;

            LoadUrl();

            webView.IsBrowserInitializedChanged += (s, args) =>
            {
                if (webView.IsBrowserInitialized)
                {
                    // The plugin content setting can only be changed once the browser exists, and
                    // it has to run on the CEF UI thread.
                    Cef.UIThreadTaskFactory.StartNew(delegate
                    {
                        var rc = webView.GetBrowser().GetHost().RequestContext;
                        string errorMessage;
                        rc.SetPreference("profile.default_content_setting_values.plugins", 1, out errorMessage);
                    });
                }
            };

            Closed += MainWindow_Closed;
            Loaded += MainWindow_Loaded;
            Unloaded += (sender, e) =>
            {
                DestroyNotifyIcon();
                DestroyCef();
                Messenger.Default.Unregister(this);
            };

            // Setting the index raises TypeList_SelectionChanged. That handler calls LoadUrl only
            // when the selected Id differs from the static currOperationType.
            TypeList.SelectedIndex = 0;
        }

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
        
        private void InitWindowState()
        {
            var size = SystemParameters.WorkArea.Size;
            // Work areas 1536 wide or narrower start maximized. Wider ones keep the Normal size
            // set by ChangeWindowWidth.
            if (size.Width <= 1536)
            {
                WindowState = WindowState.Maximized;
            }
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The popup size and offset depend on the lecture mode. The grids have their
            // ActualHeight only after layout, so this runs in Loaded.
            SidebarUserPop.VerticalOffset = _IsLecture ? -(SidebarMenuGrid.ActualHeight / 2) : -(SidebarUserGrid.ActualHeight / 3);
            SidebarUserPop.Height = _IsLecture ? 136 : 94;
            SidebarUserPop.Width = _IsLecture ? 270 : 220;
            InitWindowState();
        }

        void MainWindow_Closed(object sender, EventArgs e)
        {
            webView.LoadingStateChanged -= WebView_LoadingStateChanged;
            DestroyNotifyIcon();
        }

        public void DestroyNotifyIcon()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (notifyIcon != null)
                {
                    notifyIcon.Visible = false;
                    notifyIcon.Dispose();
                }
            }));
        }

        void LoadUrl()
        {
            var route = "/#/";
            // Only operation type 2 has its own route. Every other type, and no selection at all,
            // opens the root route.
            switch (currOperationType?.Id)
            {
                case 2:
                    route = "/#/synergy/list/-1";
                    break;
            }
            // For example, with token "abc" and lecture mode off, this gives LectureLocalWebUrl +
            // "/#/?token=abc&baseHost=<host>&isLecture=false". bool.ToString() gives "False", so
            // it is lowercased for the page.
            var lectureUrl = JalleRenUrl.LectureLocalWebUrl + $"{route}?token={Account.Inst?.AccessToken}&baseHost={SSOHelper.GetHost(JalleRenUrl.LectureUrl)}&isLecture={_IsLecture.ToString().ToLower()}";
            _Url = lectureUrl;
            App.Log.Info(JalleRenUrl.LectureLocalWebUrl + route);
            if (_Url != null)
            {
                // Assigning the same Address again does not navigate, so an unchanged URL is
                // reloaded explicitly.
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

        private void OnDragHandlerRegionsChanged(Region region)
        {
            if (region != null)
            {
                // The mouse handler is attached only on the first region received. Later regions
                // just replace the region it tests against.
                if (draggableRegion == null)
                {
                    this.webView.PreviewMouseLeftButtonDown += OnBrowserMouseLeftButtonDown;
                }
                draggableRegion = region;
            }
        }

        private void OnBrowserMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //点击位置在允许拖动的区域内时窗口进行拖动
            System.Windows.Point point = e.GetPosition(webView);
            // The point is relative to webView, which matches the region's coordinates.
            if (draggableRegion.IsVisible((float)point.X, (float)point.Y))
            {
                Window.GetWindow(this).DragMove();
                e.Handled = true;
            }
        }

        void Window_StateChanged(object sender, EventArgs e)
        {
            string url = "/AlneTro;component/resources/svgs/max_Window.svg";
            switch (WindowState)
            {
                case WindowState.Normal:
                    NormalFormOperations();
                    break;
                case WindowState.Minimized:
                    MinimizeFormOperations();
                    break;
                case WindowState.Maximized:
                    url = "/AlneTro;component/resources/svgs/restore_Window.svg";
                    NormalFormOperations();
                    break;
            }
            ChangeWindowWidth();
            BtnMax.IconImageUri = url;
            ChangeWindowState(WindowState);
        }

        private void ChangeWindowWidth()
        {
            var workArea = SystemParameters.WorkArea.Size;
            switch (WindowState)
            {
                case WindowState.Normal:
                    // For example, a 1920x1040 work area gives a 1500x~963 pane and a ButtonPane
                    // 1130 wide. ButtonPane is always the pane width minus 370.
                    ToolPane.Width = workArea.Width / 1.28;
                    ToolPane.Height = workArea.Height / 1.08;
                    ButtonPane.Width = ToolPane.Width - 370d;
                    break;
                case WindowState.Maximized:
                    ToolPane.Width = workArea.Width;
                    ToolPane.Height = workArea.Height;
                    ButtonPane.Width = ToolPane.Width - 370d;
                    break;
            }
        }

        void MainWindow_LogoutCompleted()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (MarkerWindow.IsExistInst)
                {
                    MarkerWindow.Inst.Close();
                }
                // The handler is removed before Close. Close logs out again, and this keeps a
                // later logout from reaching this closed window.
                App.GetCurrentApp().LogoutCompleted -= MainWindow_LogoutCompleted;
                var loginWindow = new LoginWebWindow();
                this.Close();
                loginWindow.Show();
            }));
        }

        void MainWindow_ErrorLogoutCompleted()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (MarkerWindow.IsExistInst)
                {
                    MarkerWindow.Inst.Close();
                }
                DestroyNotifyIcon();
                App.GetCurrentApp().ErrorLogoutCompleted -= MainWindow_ErrorLogoutCompleted;
            }));
        }

        private void CustomWebBrowser_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+F12 opens the developer tools as a popup owned by the browser's own window
            // handle.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.F12))
            {
                var windowInfo = new WindowInfo();
                windowInfo.SetAsPopup(webView.GetBrowser().GetHost().GetWindowHandle(), "devTools");
                webView.ShowDevTools(windowInfo);
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            ShowError(true);
            Timer.Stop();
        }

        private void ShowError(bool b)
        {
            WaitLayout.Visibility = b ? Visibility.Hidden : Visibility.Visible;
            webView.Visibility = b ? Visibility.Hidden : Visibility.Visible;
            ErrorLayout.Visibility = b ? Visibility.Visible : Visibility.Hidden;
        }

        private void WebView_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (webView.WebBrowser == null) return;
                // Blank or URL-less frames are ignored, so they cannot hide the wait layout or
                // change the error state.
                if (e.Url == null || "about:blank".Equals(e.Url)) return;
                SetError(e.HttpStatusCode);
                WaitLayout.Visibility = Visibility.Hidden;
                // Status 0 counts as success, the same as 200. Any other status shows the error
                // layout in place of the page.
                ErrorLayout.Visibility = e.HttpStatusCode == 200 || e.HttpStatusCode == 0 ? Visibility.Hidden : Visibility.Visible;
                webView.Visibility = e.HttpStatusCode == 200 || e.HttpStatusCode == 0 ? Visibility.Visible : Visibility.Hidden;
                Timer.Stop();
            }));
        }

        private void SetError(int httpStatusCode)
        {
            img.Source = new BitmapImage(new Uri("/Resources/Images/request-failed.png", UriKind.Relative));
            tb.Text = "网络异常，";
        }
        #endregion

        #region 窗口相关
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            MinimizeWindow2Tray();
        }
        #endregion

        #region 托盘相关
        private void InitialTray()
        {
            try
            {
                this.components = new System.ComponentModel.Container();
                this.contextMenu = new System.Windows.Forms.ContextMenu();
                this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
                this.notifyIcon.Text = "教学助手";
                var logoName = _IsLecture ? "logo-lecture.ico" : "logo.ico";
                this.notifyIcon.Icon = new System.Drawing.Icon(logoName);
                this.notifyIcon.ContextMenu = this.contextMenu;
                this.notifyIcon.Visible = true;
                this.notifyIcon.MouseClick += notifyIcon_MouseClick;

                this.menuItem = new System.Windows.Forms.MenuItem();
                this.menuItem.Index = 0;
                this.menuItem.Text = "退出";
                this.menuItem.Click += exit_Click;

                this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuItem });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("初始化托盘出错：" + ex.Message);
            }
        }

        void exit_Click(object sender, EventArgs e)
        {
            quitApp();
        }

        public void quitApp()
        {
            if (CurriculumApi.Inst.IsTeaching)
            {
                ChangeWindowState(WindowState.Normal);
                IPCHelper.EndTeaching();
                // The shutdown waits for the teaching process to report that it exited. The local
                // handler removes itself once it has run.
                IPCEventResponsecs.TeachingExitedEvent += IPCEventResponsecs_TeachingExitedEvent;
            }
            else
            {
                DestroyNotifyIcon();
                App.GetCurrentApp().ApplicationShutdown();
            }

            // This handler is subscribed only after EndTeaching has been requested.
            void IPCEventResponsecs_TeachingExitedEvent()
            {
                DestroyNotifyIcon();
                App.GetCurrentApp().ApplicationShutdown();
                IPCEventResponsecs.TeachingExitedEvent -= IPCEventResponsecs_TeachingExitedEvent;
            }
        }

        void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // While teaching runs, a left click on the tray icon asks for the curriculum view
                // instead of toggling the window.
                if (IPCHelper.TeachingIsRuning())
                {
                    Messenger.Default.Send(true, "JumpCurriculumAction");
                }
                else if (WindowState == WindowState.Minimized)
                {
                    ChangeWindowState(WindowState.Normal);
                }
                else if (WindowState == WindowState.Normal)
                {
                    ChangeWindowState(WindowState.Minimized);
                }
            }
        }

        private void BtnMin_Click(object sender, RoutedEventArgs e)
        {
            ChangeWindowState(WindowState.Minimized);
        }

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

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ChangeWindowState(WindowState.Minimized);
            var url = JalleRenUrl.ApiUrl + "/index.html#/platform/help";
            if (_IsLecture)
            {
                url = JalleRenUrl.LectureUrl + "/index.html#/help";
            }

            DatabaseTunnel.DataBaseInst.OpenWebBrowser(SSOHelper.GetLectureSSOUrl(url));
        }

        public void ChangeWindowState(WindowState state)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // The wait layout covers the page only during a real state change.
                // NormalFormOperations hides it again 500 ms later, and a minimized window keeps
                // it.
                if (state != WindowState)
                {
                    WaitLayout.Visibility = Visibility.Visible;
                }
                switch (state)
                {
                    case WindowState.Normal:
                        this.WindowState = WindowState.Normal;
                        break;
                    case WindowState.Minimized:
                        this.WindowState = WindowState.Minimized;
                        break;
                    case WindowState.Maximized:
                        this.WindowState = WindowState.Maximized;
                        break;
                }
            }));
        }

        private void MinimizeFormOperations()
        {
            Dispatcher.Invoke(() =>
            {
                MarkerWindow.Inst.Hide();
                WaitLayout.Visibility = Visibility.Visible;
                // The page is reloaded on minimize when the token needs refreshing. LoadUrl puts
                // the current AccessToken into the URL.
                if (TokenManager.Inst.IsShouldRefresh())
                {
                    LoadUrl();
                }
                EvaluateScript("stopVideo");
                EvaluateScript("hiddenPreview");
                // While teaching runs, a minimized main window leaves the taskbar.
                ShowInTaskbar = !ClientRunningStatusUtil.TeachingIsRuning();
            });
        }

        private void NormalFormOperations()
        {
            Dispatcher.Invoke(() =>
            {
                CheckMarkerWindowShow();
                ShowInTaskbar = true;
            });

            // The delay lets the restored window finish its first redraw before the wait layout is
            // removed.
            Task.Delay(500).ContinueWith(_ =>
            {
                Dispatcher.Invoke(() => WaitLayout.Visibility = Visibility.Hidden);
            });
            
        }

        private void CheckMarkerWindowShow()
        {
            if (CurriculumApi.Inst.IsExistTeachingCourse)
            {
                Dispatcher.Invoke(() =>
                {
                    MarkerWindow.Inst.InitAndShow(this);
                });
            }
        }

        private void MinimizeWindow2Tray()
        {
            ChangeWindowState(WindowState.Minimized);
            ShowInTaskbar = false;
            MarkerWindow.Inst.Hide();
        }
        #endregion

        private void User_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ChangeWindowState(WindowState.Minimized);
            var url = JalleRenUrl.ApiUrl + "/ucenter/#/personal";
            DatabaseTunnel.DataBaseInst.OpenWebBrowser(SSOHelper.GetSSO(url));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var workingRectangle = SystemParameters.WorkArea;
            // The extra 14 pixels allow a maximized borderless window to extend slightly past the
            // work area on each side.
            this.MaxWidth = workingRectangle.Width + 14;
            this.MaxHeight = workingRectangle.Height + 14;
        }
        
        #region webView事件处理
        private void OnITSJSEvent(string ev, JObject jo)
        {
            try
            {
                App.Log.Info($"备课进行操作，操作参数：{jo}");
                ITSJSEVENT jsEvent = (ITSJSEVENT)Enum.Parse(typeof(ITSJSEVENT), ev);
                // The load mask is shown for every event except starting teaching and previewing.
                // Only some branches below hide it again here. The catch block always hides it.
                if (!ITSJSEVENT.START_TEACHING.Equals(jsEvent) && !ITSJSEVENT.PREVIEW_FILE.Equals(jsEvent))
                    Dispatcher.BeginInvoke(new Action(() =>
                        {
                            loadMask.Visibility = Visibility.Visible;
                        }));
                string url = jo["url"]?.ToObject<string>();
                if (!string.IsNullOrEmpty(url))
                {
                    App.Log.Info("地址：" + url);
                }

                if (ITSJSEVENT.DOWNLOAD_FILE.Equals(jsEvent))
                {
                    string fileName = jo["fileName"]?.ToObject<string>();
                    Core.Helpers.MainWindowHelper.DownloadFile(url, fileName);
                }
                //PPT获取文件
                else if (ITSJSEVENT.OPEN_FILE_IN_PPT.Equals(jsEvent))
                {
                    Core.Helpers.MainWindowHelper.OpenFile(jo);
                }
                else if (ITSJSEVENT.OPEN_WEB_PAGE.Equals(jsEvent))
                {
                    Core.Helpers.MainWindowHelper.OpenWebPage(url);
                }
                else if (ITSJSEVENT.START_TEACHING.Equals(jsEvent))
                {
                    Core.Helpers.MainWindowHelper.StartTeaching(jo);
                }
                else if (ITSJSEVENT.PREVIEW_FILE.Equals(jsEvent))
                {
                    Core.Helpers.MainWindowHelper.PreviewFile(jo);
                }
                else if (ITSJSEVENT.RELOAD.Equals(jsEvent))
                {
                    // Reloads are capped. Once the count passes 10, the request is refused and the
                    // count resets to 0, so counting starts over after that refusal.
                    if (ReloadCount > 10)
                    {
                        App.Log.Error($"重载页面过多不再重载ReloadCount:{ReloadCount}");
                        ReloadCount = 0;
                        return;
                    }
                    LoadUrl();
                    ReloadCount++;
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The address is set again on the UI thread after LoadUrl, using the URL
                        // LoadUrl just stored.
                        webView.Address = _Url;
                        loadMask.Visibility = Visibility.Collapsed;
                    }));
                }
                else if (ITSJSEVENT.UPDATE_ICON_COLOR.Equals(jsEvent))
                {
                    System.Drawing.ColorConverter colorConverter = new System.Drawing.ColorConverter();
                    string co = jo["color"]?.ToObject<string>();
                    // ConvertFromString accepts forms such as "#RRGGBB" or a color name. A null or
                    // unknown value throws, and the catch block then hides the mask.
                    System.Drawing.Color color = (System.Drawing.Color)colorConverter.ConvertFromString(co);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var btnColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                        BtnMax.Color = btnColor;
                        BtnMin.Color = btnColor;
                        BtnClose.Color = btnColor;
                        loadMask.Visibility = Visibility.Collapsed;
                    }));
                }
                else if (ITSJSEVENT.REFRESH_USER_SERVICE.Equals(jsEvent))
                {
                    MainWindowHelper.RefreshUserService();
                }
                else if (ITSJSEVENT.OPEN_TAB.Equals(jsEvent))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The whole payload is read as a tab item, and only its OperationType is
                        // used.
                        var item = JsonConvert.DeserializeObject<ChromeTabItemViewModel>(jo.ToString());
                        var type = item.OperationType;

                        switch (type)
                        {
                            case OperationTypeEnum.JX:
                                // Changing the index runs SelectionChanged first. For JX, the
                                // page-supplied url then overrides whatever that handler loaded.
                                TypeList.SelectedIndex = 1;
                                webView.Address = url;
                                break;
                            default:
                                TypeList.SelectedIndex = 0;
                                LoadUrl();
                                break;
                        }

                        // The selected item is stored as the current type even when
                        // SelectionChanged did not change it.
                        var clicktype = TypeList.SelectedItem as OperationTypeModel;
                        if (clicktype != null)
                        {
                            currOperationType = clicktype;
                        }

                        loadMask.Visibility = Visibility.Collapsed;
                    }));
                }

            }
            catch (Exception exception)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    loadMask.Visibility = Visibility.Collapsed;
                }));
                Console.WriteLine(exception);
                App.Log.Error("OnITSJSEvent", exception);
            }
        }

        #endregion

        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            if (_Url != null && webView.Address == _Url)
            {
                // Reload(true) bypasses the cache. The wait layout is shown and the 15-second
                // timeout restarts.
                webView.GetBrowser()?.Reload(true);
                ShowError(false);
                Timer.Start();
            }
            else
            {
                if (_Url != null)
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
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!_IsLecture)
            {
                loadMask.Visibility = Visibility.Visible;
                // This runs only outside lecture mode. The mask stays until the service info
                // window task completes, and then the curriculum check runs on a worker thread.
                Core.Helpers.MainWindowHelper.ShowServiceInfoWindowAsync().ContinueWith(task =>
                {
                    ChangeLoadVisible(Visibility.Collapsed);

                    Task.Run(() => Core.Helpers.MainWindowHelper.CheckCurriculum());
                });
            }
        }

        private void ShowTipWindow(string tipMessage)
        {
            Dispatcher.Invoke(() =>
            {
                // A dark warning tip that closes after 2500 ms.
                var options = TipOptions.GetTipOption(TipType.Warning, tipMessage, Sizes.Medium, Theme.Dark, 2500);
                new TipWindow(options).Show(this);
            });
        }

        /// <summary>
        /// This hides Window.Close. It logs out synchronously on the UI thread and retries once if
        /// the first attempt throws.
        /// </summary>
        private void Close()
        {
            try
            {
                Account.Inst?.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                App.Log.Error("退出问题：" + exception.Message);
                Account.Inst?.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }
            finally
            {
                // forceClose lets OnClosing accept this one close. OnClosing then clears the flag.
                this.forceClose = true;
                base.Close();
            }
        }


        private bool forceClose;

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Any close that does not go through Close above, such as Alt+F4, is cancelled and
            // sends the window to the tray instead.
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

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return base.OnCreateAutomationPeer();
        }

        private void DestroyCef()
        {
            if (!webView.IsDisposed)
            {   
                App.Log.Info("销毁cef");
                webView.CloseDevTools();
                webView.GetBrowser()?.CloseBrowser(true);
                webView.Dispose();
            }
        }

        private void MainWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A press inside the browser is left to the page. Draggable page regions are
                // handled by OnBrowserMouseLeftButtonDown.
                if (e.Source is ChromiumWebBrowser)
                {
                    return;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // DragMove throws if the left button is no longer pressed when it runs, so the
                // exception is swallowed.
                DragMove();
            }
            catch (Exception)
            {
            }
            //移动标签窗口
            if (MarkerWindow.IsExistInst)
            {
                // The marker window follows the main window's top-left corner after a drag.
                MarkerWindow.Inst.Left = Left;
                MarkerWindow.Inst.Top = Top;
            }
        }
        private void SidebarMenu_Click(object sender, RoutedEventArgs e)
        {
            // Closing and reopening the popup reopens it even when it was already open. Closing
            // the user popup first keeps only one open at a time.
            this.SidebarUserPop.IsOpen = false;
            this.SidebarMenuPop.IsOpen = false;
            this.SidebarMenuPop.IsOpen = true;
        }

        private void SignOut_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.quitApp();
        }

        private void ChangeUser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CurriculumApi.Inst.IsTeaching)
            {
                ChangeWindowState(WindowState.Normal);
                IPCHelper.EndTeaching();
                // Logout waits for the teaching process to exit. In this path the window is not
                // closed here.
                IPCEventResponsecs.TeachingExitedEvent += IPCEventResponsecs_TeachingExitedEvent;
            }
            else
            {
                CurriculumApi.Inst.RemoveTeachingCourse();
                App.GetCurrentApp().Logout();
                // This calls the private Close above, so the window actually closes after logout
                // instead of going to the tray.
                this.Close();
            }

            void IPCEventResponsecs_TeachingExitedEvent()
            {
                CurriculumApi.Inst.RemoveTeachingCourse();
                App.GetCurrentApp().Logout();
                IPCEventResponsecs.TeachingExitedEvent -= IPCEventResponsecs_TeachingExitedEvent;
            }
        }

        private void Browser_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            // The page is told when a file drag leaves the browser area.
            webView.GetBrowser()?.MainFrame.EvaluateScriptAsync("window.fileDragLeave()", "about:blank");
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

        private void FeedBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EvaluateScript("feedBack");
        }

        private void SidebarUser_Click(object sender, RoutedEventArgs e)
        {
            this.SidebarMenuPop.IsOpen = false;
            this.SidebarUserPop.IsOpen = false;
            this.SidebarUserPop.IsOpen = true;
        }

        private void UpdateVipBtn_Click(object sender, RoutedEventArgs e)
        {
            EvaluateScript("updateVipBtn");
            this.SidebarMenuPop.IsOpen = false;
            this.SidebarUserPop.IsOpen = false;
        }

        private void EvaluateScript(string documentId)
        {
            // The id is inserted into the script without escaping, so it must not contain a quote.
            // Nothing happens when the page has no element with that id.
            var script = "if (document.getElementById('" + documentId + "')){ document.getElementById('" +
                         documentId + "').click() }";
            webView.GetBrowser()?.MainFrame?.EvaluateScriptAsync(script, "about:blank");
        }
        /// <summary>
        /// 反馈日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorFeedBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Log feedback is sent only when TeacherId parses as an integer. Otherwise the click
            // does nothing.
            if (int.TryParse(Account.Inst.TeacherId, out int userId))
            {
                Task.Run(() => FeedbackManager.InvokeLogFeedbackAsync(userId, (status, fileName, progress) =>
                {
                    // Only statuses ordered after No_Log_Files are shown, as an error tip that
                    // uses the status description.
                    if (status > FeedbackStatus.No_Log_Files)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            var tipOption = TipOptions.GetTipOption(TipType.Error, status.GetDescription(), Theme.Light, 2500);
                            new TipWindow(tipOption).Show(IclassMainWindow.Inst);
                        });
                    }
                }));
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+F9 shows or hides the log feedback entry, which starts collapsed.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.F9))
            {
                var visibility = Error_FeedBack.Visibility;
                Error_FeedBack.Visibility = visibility == Visibility.Visible
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
        }

        public void ChangeLoadVisible(Visibility visibility = Visibility.Visible)
        {
            Dispatcher.Invoke(() =>
            {
                this.loadMask.Visibility = visibility;
            });
        }

        private void ExchangeRwards_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SidebarMenuPop.IsOpen = false;
            EvaluateScript("exchangeRwards");
        }
    }
   
}
