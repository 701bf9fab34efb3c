/*
 * Runs the application's main window: a tab strip of embedded Chromium browser pages, starting
 * with a home tab whose address carries the current access token. Script events raised by any
 * tab's page arrive in OnITSJSEvent. That handler shows a loading mask, then turns each event into
 * a file download, an Office file open, a teaching session started over IPC, an external browser
 * launch, a new tab or a reload. Each branch is responsible for hiding the mask again, some only
 * after asynchronous work finishes. Wait, mask and error layouts are never touched directly; their
 * visibility is raised as events for subscribers. The window also owns a tray icon, and its
 * minimize and restore handling hides or re-shows the marker window. A 15-second one-shot timer
 * shows the error layout unless a main frame finishes loading first.
 */
using CefSharp.Wpf;
using JalleRen.Check;
using JalleRen.Controls;
using JalleRen.Controls.CustomWebBrowser;
using JalleRen.Controls.MessageTips;
using JalleRen.Controls.ViewModel;
using JalleRen.Core;
using JalleRen.Core.Helpers;
using JalleRen.Core.Managers;
using AlneTro.Core;
using AlneTro.Core.Helpers;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json.Linq;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace AlneTro
{
    /// <summary>
    /// NewMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NewMainWindow : Window
    {
        /// <summary>
        /// 状态改变完成事件
        /// </summary>
        public event EventHandler WindowStateChangeEvent;

        /// <summary>
        /// 刷新Tab项的事件
        /// </summary>
        public event EventHandler<TabItem> RefreshTabItemEvent;

        /// <summary>
        /// 升级VIP事件
        /// </summary>
        public event EventHandler UpgradeVIPEvent;

        /// <summary>
        /// 加载指定地址的事件
        /// </summary>
        public event EventHandler<string> LoadSpecifiedAddressEvent;

        /// <summary>
        /// 文件拖拽事件
        /// </summary>
        public event EventHandler FileDragLeaveEvent;

        #region 小窗口事件

        /// <summary>
        /// 改变等待区域显示隐藏事件
        /// </summary>
        public event EventHandler<System.Windows.Visibility> ChangeWaitLayoutVisibleEvent;

        /// <summary>
        /// 改变加载遮罩显示事件
        /// </summary>
        public event EventHandler<System.Windows.Visibility> ChangeLoadMaskVisibleEvent;

        /// <summary>
        /// 改变错误区域显示隐藏事件
        /// </summary>
        public event EventHandler<System.Windows.Visibility> ChangeErrorLayoutVisibleEvent;

        #endregion 小窗口事件

        /// <summary>
        /// Work-area width threshold used by InitWindowState: a work area 1536 wide or narrower
        /// starts maximized, while one 1600 wide keeps the normal size.
        /// </summary>
        private int windowLimitWith = 1536;
        /// <summary>
        /// Assigned in the constructor, so it refers to the most recently constructed window;
        /// CheckCurriculum uses it as the owner of its confirm dialog.
        /// </summary>
        public static NewMainWindow Inst;

        /// <summary>
        /// Created in InitialTray and owned by the components container. If creation throws (for
        /// example, the icon file cannot be loaded), it stays null, which DestroyNotifyIcon checks
        /// for.
        /// </summary>
        [SuppressMessage("CodeQuality", "IDE0052:删除未读的私有成员", Justification = "<挂起>")]
        private System.Windows.Forms.NotifyIcon notifyIcon;

        /// <summary>
        /// Tray right-click menu; NotifyIcon shows it on its own, so notifyIcon_MouseClick only
        /// needs to handle the left button.
        /// </summary>
        private System.Windows.Forms.ContextMenu contextMenu;
        /// <summary>
        /// The menu's single entry, which routes to QuitApp through exit_Click.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItem;

        /// <summary>
        /// Container passed to the NotifyIcon constructor so the icon is registered as one of its
        /// components.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Home page address composed by LoadUrl; the constructor uses it for the home tab, and the
        /// RELOAD branch rebuilds it before use.
        /// </summary>
        private string _Url;
        /// <summary>
        /// Copied once from App.IsLecture; it picks the tray and tab icons, sets the URL's
        /// isLecture flag, and makes ToolPane_ContentRendered and CheckCurriculum skip course
        /// checks.
        /// </summary>
        private bool _IsLecture = false;

        #region 窗口方法

        /// <summary>
        /// Order matters here: InitializeComponent must run before ChangeWindowWidth because that
        /// method sizes ToolPane. InitialTray reads _IsLecture, so the field is copied before the
        /// tray is built. LoadUrl must run before the home tab is created so its model gets the
        /// composed address.
        /// </summary>
        public NewMainWindow()
        {
            InitializeComponent();
            Inst = this;
            ChangeWindowWidth();
            Loaded += NewMainWindow_Loaded;
            Unloaded += NewMainWindow_Unloaded;
            _IsLecture = App.IsLecture;
            InitialTray();
            // Broadcasts the MainWindow_Init message with an empty payload to whatever recipients
            // are registered for that token.
            Messenger.Default.Send(string.Empty, "MainWindow_Init");
            // Registered with this window as the recipient, so Messenger.Default.Unregister(this)
            // in NewMainWindow_Unloaded removes it again.
            Messenger.Default.Register<string>(this, "MainWindow_UpgradeVIP", UpgradeVIP);
            StateChanged += Window_StateChanged;
            // Each logout handler unsubscribes itself when it runs, so it fires at most once per
            // subscription.
            App.GetCurrentApp().LogoutCompleted += MainWindow_LogoutCompleted;
            App.GetCurrentApp().ErrorLogoutCompleted += MainWindow_ErrorLogoutCompleted;
            // Fallback timer: if no main frame reports a finished load within 15 seconds,
            // Timer_Tick shows the error layout. Ctrl_FrameLoadEnd stops it first when a page
            // loads in time.
            Timer = new System.Windows.Threading.DispatcherTimer();
            Timer.Interval = TimeSpan.FromSeconds(15);
            Timer.Tick += new EventHandler(Timer_Tick);
            LoadUrl();
            Timer.Start();
            // The home tab uses TargetName "Home", so a later CreateTabItem call with that target
            // selects this tab instead of adding a new one; it has no close button.
            CreateTabItem(new ChromeTabItemViewModel()
            {
                Url = _Url,
                IsShowClosedBtn = false,
                IsShowIcon = true,
                TargetName = "Home",
                IsShowLeftControl = true
            });
        }

        /// <summary>
        /// 系统托盘初始化
        /// </summary>
        private void InitialTray()
        {
            // Any failure while building the tray shows an error tip and is logged; the window
            // keeps working without a tray icon.
            try
            {
                //关联托盘控件
                //设置托盘的各个属性
                components = new Container();
                contextMenu = new System.Windows.Forms.ContextMenu();
                // The icon path is relative, so it is resolved against the process's current
                // directory; _IsLecture chooses between the two icon files.
                notifyIcon = new System.Windows.Forms.NotifyIcon(components)
                {
                    Text = $"学科网e备课",
                    Icon = new Icon(_IsLecture ? "Resources\\Images\\logo-lecture.ico" : "Resources\\Images\\logo.ico"),
                    //图标显示在托盘区，鼠标移至图标上时显示Text中的内容
                    ContextMenu = contextMenu,
                    Visible = true
                };
                // Clicks are handled here; the right-click menu is shown by NotifyIcon through its
                // ContextMenu property.
                notifyIcon.MouseClick += notifyIcon_MouseClick;
                //初始化菜单
                menuItem = new System.Windows.Forms.MenuItem();
                // The menu has exactly one item, placed at index 0.
                menuItem.Index = 0;
                menuItem.Text = "退出";
                menuItem.Click += new EventHandler(exit_Click);
                contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItem });
            }
            catch (Exception e)
            {
                ShowTipWindow("系统托盘初始化错误");
                App.Log.Error("系统托盘初始化错误", e);
            }
        }

        /// <summary>
        /// 单击通知图标，切换主窗口的显示状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the left button is handled; any other button press does nothing here.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // While the teaching client is running, a tray click does not toggle the window;
                // instead it sends JumpCurriculumAction with true for a registered recipient to
                // handle.
                if (AlneTro.Core.Helpers.IPCHelper.TeachingIsRuning())
                {
                    Messenger.Default.Send(true, "JumpCurriculumAction");
                    return;
                }

                // Toggles Minimized to Normal and Normal to Minimized; a maximized window is left
                // as it is.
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

        private void exit_Click(object sender, EventArgs e)
        {
            QuitApp();
        }

        /// <summary>
        /// If a teaching session is active, the window is restored and the teaching client is asked
        /// to end. Shutdown then waits for TeachingExitedEvent. Otherwise the tray icon is disposed
        /// and the application shuts down at once.
        /// </summary>
        public void QuitApp()
        {
            if (CurriculumApi.Inst.IsTeaching)
            {
                ChangeWindowState(WindowState.Normal);
                AlneTro.Core.Helpers.IPCHelper.EndTeaching();
                // The handler unsubscribes itself after shutting down, so each subscription
                // triggers shutdown once.
                IPC.IPCEventResponsecs.TeachingExitedEvent += IPCEventResponsecs_TeachingExitedEvent;
                return;
            }

            DestroyNotifyIcon();
            App.GetCurrentApp().ApplicationShutdown();
        }

        /// <summary>
        /// Runs when the teaching client reports that it has exited; it performs the same disposal
        /// and shutdown as the non-teaching path in QuitApp.
        /// </summary>
        private void IPCEventResponsecs_TeachingExitedEvent()
        {
            DestroyNotifyIcon();
            App.GetCurrentApp().ApplicationShutdown();
            IPC.IPCEventResponsecs.TeachingExitedEvent -= IPCEventResponsecs_TeachingExitedEvent;
        }

        #endregion 窗口方法

        #region 页面加载

        /// <summary>
        /// 加载Url地址
        /// </summary>
        private void LoadUrl()
        {
            // Example: with token T, base host H and _IsLecture false, this gives
            // LectureLocalWebUrl + "/#/?token=T&baseHost=H&isLecture=false". bool.ToString returns
            // "False", so ToLower is needed. If Account.Inst is null, the token part is an empty
            // string, because string concatenation treats null as empty.
            var url = $"{JalleRenUrl.LectureLocalWebUrl}/#/?token=" + Account.Inst?.AccessToken + "&baseHost=" + SSOHelper.GetHost(JalleRenUrl.LectureUrl) + "&isLecture=" + _IsLecture.ToString().ToLower();
            _Url = url;
        }

        /// <summary>
        /// Runs after every state change. It performs the minimize or restore work, notifies
        /// subscribers, and resizes ToolPane for the new state. The final ChangeWindowState call
        /// passes the current state, so it raises no wait-layout event and assigns an unchanged
        /// value.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            switch (WindowState)
            {
                case WindowState.Minimized:
                    MinimizeFormOperations();
                    break;

                case WindowState.Normal:
                case WindowState.Maximized:
                    NormalFormOperations();
                    break;
            }
            WindowStateChangeEvent?.Invoke(this, e);
            ChangeWindowWidth();
            ChangeWindowState(WindowState);
        }

        /// <summary>
        /// Runs synchronously on the dispatcher: it hides the marker window and shows the wait
        /// layout.
        /// </summary>
        private void MinimizeFormOperations()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                AlneTro.View.MarkerWindow.Inst.Hide();
                ChangeWaitLayoutVisibleEvent?.Invoke(this, Visibility.Visible);
                // The taskbar button is removed only while the teaching client is running;
                // otherwise the minimized window stays in the taskbar.
                ShowInTaskbar = !JalleRen.IPC.MessageUtil.ClientRunningStatusUtil.TeachingIsRuning();
            }));
        }

        /// <summary>
        /// On restore or maximize, the marker window is re-shown if a teaching course exists and
        /// the taskbar button returns. The wait layout is hidden 500 ms later.
        /// </summary>
        private void NormalFormOperations()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                CheckMarkerWindowShow();
                ShowInTaskbar = true;
                // The delay's continuation runs on a thread-pool thread, not the dispatcher, so
                // subscribers to ChangeWaitLayoutVisibleEvent must marshal any UI work themselves.
                Task.Delay(500).ContinueWith(_ =>
                {
                    ChangeWaitLayoutVisibleEvent?.Invoke(this, Visibility.Collapsed);
                });
            }));
        }

        /// <summary>
        /// 恢复窗口时重新打开授课界面
        /// </summary>
        private void CheckMarkerWindowShow()
        {
            // The marker window is re-shown only when CurriculumApi reports an existing teaching
            // course; otherwise restoring leaves it hidden.
            if (CurriculumApi.Inst.IsExistTeachingCourse)
            {
                Dispatcher.Invoke(new Action(() => { AlneTro.View.MarkerWindow.Inst.InitAndShow(this); }));
            }
        }

        #endregion 页面加载

        /// <summary>
        /// Sizes ToolPane from the work area. Example: with a 1920x1040 work area, Normal gives
        /// 1920/1.28 = 1500 wide and 1040/1.08 ≈ 963 high, while Maximized gives the full
        /// 1920x1040. Minimized leaves the size unchanged.
        /// </summary>
        private void ChangeWindowWidth()
        {
            System.Windows.Size sysSize = SystemParameters.WorkArea.Size;
            switch (WindowState)
            {
                case WindowState.Normal:
                    ToolPane.Width = sysSize.Width / 1.28;
                    ToolPane.Height = sysSize.Height / 1.08;
                    break;

                case WindowState.Maximized:
                    ToolPane.Width = sysSize.Width;
                    ToolPane.Height = sysSize.Height;
                    break;
            }
        }

        /// <summary>
        /// On logout, the marker window is closed if it exists and this handler unsubscribes. The
        /// login window is created before this window closes and is shown after it.
        /// </summary>
        private void MainWindow_LogoutCompleted()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (AlneTro.View.MarkerWindow.IsExistInst) AlneTro.View.MarkerWindow.Inst.Close();
                App.GetCurrentApp().LogoutCompleted -= MainWindow_LogoutCompleted;
                LoginWebWindow loginWebWindow = new LoginWebWindow();
                Close();
                loginWebWindow.Show();
            }));
        }

        /// <summary>
        /// On an error logout, the marker window is closed and the tray icon disposed; this window
        /// itself is not closed here.
        /// </summary>
        private void MainWindow_ErrorLogoutCompleted()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (AlneTro.View.MarkerWindow.IsExistInst) AlneTro.View.MarkerWindow.Inst.Close();
                DestroyNotifyIcon();
                App.GetCurrentApp().ErrorLogoutCompleted -= MainWindow_ErrorLogoutCompleted;
            }));
        }

        /// <summary>
        /// One-shot in practice: both Timer_Tick and Ctrl_FrameLoadEnd stop it, and nothing in this
        /// class restarts it after the constructor.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Timer;
        /// <summary>
        /// Incremented only by the RELOAD branch of OnITSJSEvent; nothing in this class resets it.
        /// </summary>
        private int ReloadCount = 0;

        #region 兜底

        /// <summary>
        /// Fires once, 15 seconds after the constructor started the timer, unless a main frame
        /// finished loading first; stopping it prevents repeats.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ShowError(true);
            Timer.Stop();
        }

        /// <summary>
        /// ShowError(true) hides the wait layout and shows the error layout; false does the
        /// reverse. This class only calls it with true.
        /// </summary>
        private void ShowError(bool b)
        {
            System.Windows.Visibility v1 = b ? Visibility.Hidden : Visibility.Visible;
            ChangeWaitLayoutVisibleEvent?.Invoke(this, v1);
            ChangeErrorLayoutVisibleEvent?.Invoke(this, b ? Visibility.Visible : Visibility.Hidden);
        }
        /// <summary>
        /// Runs synchronously on the dispatcher, so it can be called from any thread. The wait
        /// layout is raised only when the state actually changes. Assigning WindowState then
        /// triggers Window_StateChanged, whose restore path hides the wait layout after 500 ms. Any
        /// other enum value leaves the window unchanged.
        /// </summary>
        public void ChangeWindowState(WindowState state)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (state != WindowState)
                {
                    ChangeWaitLayoutVisibleEvent?.Invoke(this, Visibility.Visible);
                }
                switch (state)
                {
                    case WindowState.Normal:
                        WindowState = WindowState.Normal;
                        break;

                    case WindowState.Minimized:
                        WindowState = WindowState.Minimized;
                        break;

                    case WindowState.Maximized:
                        WindowState = WindowState.Maximized;
                        break;

                    default:
                        break;
                }
            }));
        }
        #endregion 兜底

        #region CefSharp相关

        /// <summary>
        /// The check in CreateTabItem uses greater-than. With 15 tabs open a 16th is still added,
        /// and only once 16 exist is a further tab refused.
        /// </summary>
        public const int MAX_TABCOUNT = 15;

        /// <summary>
        /// 创建TabItem
        /// </summary>
        /// <param name="model"></param>
        private void CreateTabItem(ChromeTabItemViewModel model)
        {
            var tabItem = GetTabItemByTargetName(model.TargetName);
            if (tabItem != null)
            {
                if (model.IsRefreshTab)
                    RefreshTabItemEvent?.Invoke(this, tabItem);
                tabControl.SelectedItem = tabItem;
            }
            else
            {
                // Refusing returns before the ExecuteScript step, so a refused request runs no
                // script.
                if (tabControl.Items.Count > MAX_TABCOUNT)
                {
                    ShowTipWindow("当前选项卡数量不可再增加，请关闭其他选项卡进行操作");
                    return;
                }

                // A model without an icon gets the lecture or regular logo, chosen by _IsLecture.
                if (string.IsNullOrEmpty(model.IconImageUri))
                {
                    model.IconImageUri = _IsLecture ? "/AlneTro;component/resources/images/logo-lecture.ico" : "/AlneTro;component/resources/images/logo.ico";
                }

                // The header starts as a loading placeholder; the tab's DataContext is the model,
                // which GetTabItemByTargetName later reads to match tabs.
                TabItem item = new TabItem() { DataContext = model, Header = "加载中..." };
                var cefControl = new AlneTro.Widgets.WebView.CustomWebBrowserWithITSJSControl();
                // Every tab's browser feeds the same OnITSJSEvent handler, so page events from all
                // tabs share one code path and one ReloadCount.
                cefControl.ITSJS.On_ITSJS_Event += OnITSJSEvent;
                BrowserPage ctrl = new BrowserPage(cefControl);
                ctrl.WebBrowser.LifeSpanHandler = new JalleRen.Controls.CustomWebBrowser.OpenPageSelf();
                ctrl.WebBrowser.MenuHandler = new JalleRen.Controls.CustomWebBrowser.WebBrowserMenuHandler();
                ctrl.WebBrowser.DialogHandler = new JalleRen.Controls.CustomWebBrowser.CustomFileDialog();
                ctrl.WebBrowser.AllowDrop = true;
                ctrl.WebBrowser.DragLeave += WebBrowser_DragLeave;
                ctrl.WebBrowser.IsShowDefaultLoading = false;
                // Pages that try to open a new window become new tabs. The model has only a Url
                // and no TargetName, so GetTabItemByTargetName never matches it and a new tab is
                // always attempted.
                ctrl.WebBrowser.StartNewWindow += (s, e) =>
                {
                    CreateTabItem(new ChromeTabItemViewModel() { Url = e.TargetUrl });
                };
                // The page's URL is supplied only when the page asks through SetUrlEvent; it is
                // read from the model at that moment.
                ctrl.SetUrlEvent += (s, e) => { ctrl.Url = model.Url; };
                ctrl.FrameLoadEnd += Ctrl_FrameLoadEnd;
                item.Content = ctrl;
                tabControl.Items.Add(item);
                tabControl.SelectedItem = item;
                // Scrolls the tab header strip to its right end so the new tab is visible; the
                // template part may be absent, hence the null check.
                ScrollViewer scrollViewer = tabControl.Template.FindName("scrollViewer", tabControl) as ScrollViewer;
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToRightEnd();
                }
            }
            // For a freshly built tab, the script runs only if that browser already reports itself
            // initialized; otherwise EvaluateScript drops it without queuing.
            EvaluateScript(model.ExecuteScript);
        }

        /// <summary>
        /// 执行脚本
        /// </summary>
        /// <param name="script"></param>
        private void EvaluateScript(string script)
        {
            // Null or empty scripts are ignored.
            if (!string.IsNullOrEmpty(script))
            {
                var page = tabControl.SelectedContent as BrowserPage;
                // Only the selected tab is targeted, and only when its content is a BrowserPage
                // whose browser is initialized.
                if (page != null && page.WebBrowser.IsBrowserInitialized)
                {
                    // Runs the script in the main frame with about:blank as its script URL; the
                    // returned task is not awaited, so results and script errors are not seen
                    // here.
                    page.WebBrowser?.GetBrowser()?.MainFrame?.EvaluateScriptAsync(script, "about:blank");
                }
            }
        }

        /// <summary>
        /// 根据TargetName判断当前窗口是否已打开
        /// </summary>
        /// <param name="targetName"></param>
        /// <returns></returns>
        private TabItem GetTabItemByTargetName(string targetName)
        {
            // Linear scan that returns the first matching tab. A null or empty targetName never
            // matches, so untargeted models always lead to a new tab.
            foreach (TabItem item in this.tabControl.Items)
            {
                ChromeTabItemViewModel vm = item.DataContext as ChromeTabItemViewModel;
                if (vm != null && !string.IsNullOrEmpty(targetName) && targetName == vm.TargetName)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 关闭当前TabItem
        /// </summary>
        private void CloseCurrTabItem()
        {
            // Removes only the selected tab. Its BrowserPage is disposed and its content cleared
            // before removal; with no tabs or no selection, nothing happens.
            if (tabControl.HasItems)
            {
                var item = tabControl.SelectedItem as TabItem;
                if (item != null)
                {
                    if (item.Content is BrowserPage page)
                    {
                        page.Dispose();
                    }
                    item.Content = null;
                    tabControl.Items.Remove(item);
                }
            }
        }


        #endregion CefSharp相关

        #region ITSJS

        /// <summary>
        /// Every event first shows the loading mask, and each branch below must hide it again,
        /// immediately or after the work it starts. Enum.Parse is case-sensitive and throws on an
        /// unknown event name; the outer catch then hides the mask and logs the error.
        /// </summary>
        private void OnITSJSEvent(string ev, JObject jo)
        {
            try
            {
                App.Log.Info($"进行操作");
                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Visible);
                AlneTro.Widgets.WebView.ITSJSEVENT enum_event = (AlneTro.Widgets.WebView.ITSJSEVENT)Enum.Parse(typeof(AlneTro.Widgets.WebView.ITSJSEVENT), ev);
                // Several branches share this value; it is null when the payload has no url
                // property.
                var url = jo["url"]?.ToObject<string>();
                if (!string.IsNullOrEmpty(url))
                {
                    App.Log.Info($"地址：{url}");
                }
                if (AlneTro.Widgets.WebView.ITSJSEVENT.DOWNLOAD_FILE.Equals(enum_event))
                {
                    App.Log.Info($"下载文件");
                    // Without a fileName, the name becomes a fixed prefix plus the URL's
                    // extension, taken from the last dot. For example, a URL ending in ".pdf"
                    // gives prefix + ".pdf".
                    var fileName = jo["fileName"]?.ToObject<string>();
                    if (string.IsNullOrEmpty(fileName))
                    {
                        var externName = url.Substring(url.LastIndexOf("."));
                        fileName = $"备课文件{externName}";
                    }
                    // Example: "lesson.paper" is offered for saving as "lesson.docx".
                    if (fileName.EndsWith(".paper"))
                    {
                        fileName = fileName.Replace(".paper", ".docx");
                    }
                    // The extension is passed to SaveFileDialog without its dot: "lesson.docx"
                    // yields "docx". A name with no dot leaves it empty.
                    var extension = "";
                    if (fileName.Contains("."))
                    {
                        extension = fileName.Substring(fileName.LastIndexOf(".")).Trim('.');
                    }
                    App.Log.Info($"下载地址：{fileName}");
                    // The dialog is queued on the dispatcher, so this handler returns before it
                    // opens. Cancelling hides the mask here; confirming hands off to
                    // DownloadProcess, which hides the mask after its window closes.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                        saveFileDialog.FileName = fileName;
                        saveFileDialog.AddExtension = true;
                        saveFileDialog.DefaultExt = extension;
                        var result = saveFileDialog.ShowDialog();
                        if (result == true)
                        {
                            App.Log.Info("开始下载");
                            var filePath = saveFileDialog.FileName;
                            DownloadProcess(url, filePath);
                        }
                        else
                        {
                            ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                        }
                    }));
                }
                else if (AlneTro.Widgets.WebView.ITSJSEVENT.OPEN_FILE_IN_PPT.Equals(enum_event))
                {
                    App.Log.Info($"打开文件");
                    var id = jo["id"]?.ToString();
                    var title = jo["title"]?.ToString();
                    var downloadURL = jo["downloadURL"]?.ToString();
                    var extension = jo["extension"]?.ToString();
                    var mime = jo["mime"]?.ToString();
                    string downFilePath = null;
                    // The file is opened only when title and downloadURL are present and id and
                    // extension are valid single path segments. IsPathSegment accepts empty
                    // values, so a missing id or extension still passes. Every other case just
                    // hides the mask.
                    if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(downloadURL) && IsPathSegment(id) && IsPathSegment(extension))
                    {
                        var fileName = ValvoroUtil.GetFileNameByTitle(title);
                        var lectureDir = ValvoroUtil.GetAlneTroDir("BkResources\\" + id);
                        // Example: id "42", a title mapped to "Unit1" and extension "pptx" give
                        // BkResources\42\Unit1.pptx under the directory returned by GetAlneTroDir.
                        downFilePath = lectureDir + "\\" + fileName + "." + extension;
                        // The name derived from the title could still leave the target folder; if
                        // the resolved path is outside it, the mask is hidden and nothing is
                        // written.
                        if (!IsInsideFolder(lectureDir, downFilePath))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                            }));
                            return;
                        }
                        // Registry data for this id is written before the file is opened or
                        // downloaded.
                        SetRegedit(id, id);
                        // A file already on disk is opened as it is; otherwise it is downloaded
                        // first and opened once the download finishes.
                        if (ValvoroUtil.Exists(downFilePath))
                            OpenFile(id, downFilePath, mime);
                        else
                            DownloadFile(id, downloadURL, downFilePath, mime);
                    }
                    else
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                        }));
                    }
                }
                else if (AlneTro.Widgets.WebView.ITSJSEVENT.OPEN_WEB_PAGE.Equals(enum_event))
                {
                    bool isLogin;
                    if (Boolean.TryParse(jo["isLogin"]?.ToObject<string>(), out isLogin))
                    {
                    }
                    // The URL is passed to WebBrowserHelper.OpenWebBrowser, and the mask is then
                    // hidden on the dispatcher.
                    WebBrowserHelper.OpenWebBrowser(url);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                    }));
                }
                else if (AlneTro.Widgets.WebView.ITSJSEVENT.START_TEACHING.Equals(enum_event))
                {
                    App.Log.Info($"开始授课");
                    // For this event, the url property holds a JSON string describing the
                    // resource, not an address. It is deserialized into the model below, with null
                    // strings turned into empty ones.
                    var lectureModel = Newtonsoft.Json.JsonConvert.DeserializeObject<AlneTro.Model.CreateCurricum.LessonPreparationResourcesModel>(jo["url"].ToString());
                    AlneTro.Model.CreateCurricum.CreateCurricumInputModel model = new AlneTro.Model.CreateCurricum.CreateCurricumInputModel()
                    {
                        ResourcesId = lectureModel.Id,
                        ResourcesName = string.IsNullOrEmpty(lectureModel.Name) ? String.Empty : lectureModel.Name,
                        ResourcesType = string.IsNullOrEmpty(lectureModel.Extension) ? String.Empty : lectureModel.Extension,
                        MaterialId = lectureModel.MaterialId,
                        MaterialTypeEnum = string.IsNullOrEmpty(lectureModel.MaterialTypeEnum) ? string.Empty : lectureModel.MaterialTypeEnum,
                        PaperTypeEnum = string.IsNullOrEmpty(lectureModel.PaperTypeEnum) ? string.Empty : lectureModel.PaperTypeEnum,
                        CanTest = lectureModel.CanTest,
                    };

                    //如果存在授课则直接跳转
                    if (CurriculumApi.Inst.IsExistTeachingCourse)
                    {
                        // Reusing the existing course skips the textbook and catalog fields and
                        // the cache update below.
                        App.Log.Info($"直接跳转");
                        JumpTeaching(model);
                        return;
                    }
                    App.Log.Info($"创建授课");
                    // Textbook and Node are optional; when either is missing, the related fields
                    // keep their default values. The textbook name comes from Volume.
                    if (lectureModel.Textbook != null)
                    {
                        model.CourseId = lectureModel.Textbook.CourseId;
                        model.StageId = lectureModel.Textbook.StageId;
                        model.SubjectId = lectureModel.Textbook.SubjectId;
                        model.SubjectName = lectureModel.Textbook.SubjectName;
                        model.TextbookId = lectureModel.Textbook.TextbookId;
                        model.TextbookName = lectureModel.Textbook.Volume;
                        model.TextbookVersionId = lectureModel.Textbook.VersionId;
                        model.TextbookversionName = lectureModel.Textbook.VersionName;
                    }
                    if (lectureModel.Node != null)
                    {
                        model.CatalogId = lectureModel.Node.Id;
                        model.CatalogName = lectureModel.Node.Name;
                        model.CatalogPath = lectureModel.Node.Path;
                        model.CatalogNamePath = lectureModel.Node.NamePath;
                    }
                    // The input is cached in ModelDataCache before CreateTeaching sends it over
                    // IPC.
                    ModelDataCache.Inst.CreateCurricumInput = model;
                    CreateTeaching(model);
                }
                else if (AlneTro.Widgets.WebView.ITSJSEVENT.PREVIEW_FILE.Equals(enum_event))
                {
                    App.Log.Info($"预览文件");
                    bool needBtn = true;
                    var isOpen = jo["isOpen"]?.ToObject<string>();
                    // Only an isOpen value of "true", in any letter case, clears needBtn; a
                    // missing or other value keeps it true.
                    if (!string.IsNullOrEmpty(isOpen) && isOpen.ToUpper().Equals("TRUE"))
                    {
                        needBtn = false;
                    }
                    // The flag goes out as a ChangeButtonState message, and the mask is hidden at
                    // once.
                    Messenger.Default.Send(needBtn, "ChangeButtonState");
                    ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                }
                else if (AlneTro.Widgets.WebView.ITSJSEVENT.RELOAD.Equals(enum_event))
                {
                    // Reloads are counted across calls. Values 0 to 10 pass, so at most 11 reloads
                    // happen; after that, requests are only logged and the mask is hidden.
                    if (ReloadCount > 10)
                    {
                        // Logged with the current count, for example 11 after eleven reloads.
                        App.Log.Error($"重载页面过多不再重载ReloadCount:{ReloadCount}");
                        ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                        return;
                    }
                    // Rebuild _Url so that it carries the current access token, and load it in the
                    // selected tab.
                    LoadUrl();
                    ReloadCount++;
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (tabControl.HasItems)
                        {
                            // Nothing is raised when the tab control is empty, but the mask is
                            // still hidden.
                            LoadSpecifiedAddressEvent?.Invoke(this, _Url);
                        }
                        ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                    }));
                }
                else if (AlneTro.Widgets.WebView.ITSJSEVENT.REFRESH_USER_SERVICE.Equals(enum_event))
                {
                    // The user services are refreshed, then MainWindow_Init is broadcast again,
                    // the same message the constructor sends.
                    Account.Inst?.GetCurrentUserServices();
                    Messenger.Default.Send(string.Empty, "MainWindow_Init");
                    ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                }
                else if (AlneTro.Widgets.WebView.ITSJSEVENT.OPEN_TAB.Equals(enum_event))
                {
                    ChromeTabItemViewModel model = null;
                    try
                    {
                        // The whole payload becomes a tab model. If deserialization fails, the
                        // error is logged and model stays null, so only the mask is hidden below.
                        model = Newtonsoft.Json.JsonConvert.DeserializeObject<ChromeTabItemViewModel>(jo.ToString());
                    }
                    catch (Exception ex)
                    {
                        App.Log.Error(ex);
                        Console.WriteLine(ex.Message);
                    }
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (model != null)
                        {
                            // Closing comes first. A non-new-tab navigation that follows therefore
                            // targets whichever tab is selected after the close.
                            if (model.IsCloseCurrentTab)
                            {
                                CloseCurrTabItem();
                            }
                            if (model.IsNewTab)
                            {
                                CreateTabItem(model);
                            }
                            else
                            {
                                if (tabControl.HasItems)
                                {
                                    LoadSpecifiedAddressEvent?.Invoke(this, model.Url);
                                }
                            }
                        }
                    }));
                    // Dispatcher.Invoke is synchronous, so the mask is hidden only after the tab
                    // work above has finished.
                    ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                }
                else
                {
                    // Event names that parse but have no branch here just hide the mask.
                    ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                }
            }
            catch (Exception ex)
            {
                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                Console.WriteLine(ex);
                App.Log.Error($"OnITSJSEvent", ex);
            }
        }

        #region 触发备课界面电子教案操作
        /// <summary>
        /// 跳转授课
        /// </summary>
        /// <param name="model"></param>
        private void JumpTeaching(AlneTro.Model.CreateCurricum.CreateCurricumInputModel model)
        {
            // The mask is hidden and the teaching client started. Without a resource id (0 or
            // negative), the current course id is sent and teaching starts. Otherwise teaching
            // starts with the resource converted into a document to preview.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                IPCHelper.TeachingRun();
                if (model.ResourcesId <= 0)
                {
                    IPCHelper.MessageTeachingCurriculumIdAndShowUI(CurriculumApi.Inst.GetCourseId().ToString());
                    IPCHelper.MessageTeachingClientStartTeaching();
                }
                else
                {
                    IPCHelper.StartTeachingAndPreviewDocument(model.Convert2Document());
                }
            }));
        }

        /// <summary>
        /// 创建授课
        /// </summary>
        /// <param name="model"></param>
        private void CreateTeaching(AlneTro.Model.CreateCurricum.CreateCurricumInputModel model)
        {
            // Queued on the dispatcher; the mask is hidden before CreateCurricumAndStartTeaching
            // is called.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                IPCHelper.CreateCurricumAndStartTeaching(model);
            }));
        }
        #endregion 触发备课界面电子教案操作
        #endregion ITSJS

        #region 处理文件操作

        /// <summary>
        /// Null or empty names return true. Otherwise the name must contain no invalid file-name
        /// characters, which include the directory separators, and must not be "." or "..". For
        /// example, "42" passes, while "a\\b" and ".." fail.
        /// </summary>
        private static bool IsPathSegment(string name)
        {
            return string.IsNullOrEmpty(name)
                || (name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name != "." && name != "..");
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // Both paths are made absolute, and the folder gets exactly one trailing separator so
            // that C:\data never matches C:\data2\x. The check ignores letter case, so C:\Data\x
            // counts as inside C:\data.
            var baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes, under a fixed subkey of HKEY_CURRENT_USER, a value named by key. The value is a
        /// query-string holding the lecture id, both tokens and the expiry timestamp; the subkey is
        /// created if missing. A failed add-in token refresh afterwards is logged and not rethrown.
        /// </summary>
        private void SetRegedit(string key, string lid)
        {
            string value = string.Format("lectureId={0}&access_token={1}&refresh_token={2}&expires_in={3}", lid, TokenManager.Inst.GetAccessToken(), TokenManager.Inst.GetRefreshToken(), TokenManager.Inst.GetExpireTimeStamp());
            string subkey = @"Software\IxroRia\PrepareLesson\SET";
            Microsoft.Win32.RegistryKey key2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subkey, true);
            if (key2 == null)
                key2 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkey, true);
            key2.SetValue(key, value);
            try
            {
                TokenManager.Inst.RefreshAddInToken();
            }
            catch (Exception e)
            {
                App.Log.Error($"更新addintoken出现错误", e);
            }
        }

        private void DownloadFile(string lid, string url, string filePath, string mime)
        {
            // The request is sent and the response headers received on the calling thread; only
            // the body copy runs on the thread pool.
            WebRequest request = WebRequest.Create(url);
            WebResponse response = request.GetResponse();
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                try
                {
                    using (Stream responseStream = response.GetResponseStream())
                    using (Stream fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        // Copies in 1 KB chunks until Read returns 0, which marks the end of the
                        // response body.
                        byte[] buffer = new byte[1024];
                        int readCount = responseStream.Read(buffer, 0, buffer.Length);
                        while (readCount > 0)
                        {
                            fileStream.Write(buffer, 0, readCount);
                            readCount = responseStream.Read(buffer, 0, buffer.Length);
                        }
                    }
                    // On success the file is opened from the worker thread; OpenFile and
                    // ShowTipWindow marshal their UI work through the dispatcher.
                    OpenFile(lid, filePath, mime);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                    }));
                }
                catch (Exception ex)
                {
                    // If the download fails, the loading mask is hidden, the partial file is removed
                    // and a tip is shown.
                    App.Log.Error($"下载文件失败：", ex);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                    }));
                    try { File.Delete(filePath); } catch (Exception) { }
                    // ShowTipWindow uses Dispatcher.Invoke, so the worker thread waits until the
                    // tip has been shown.
                    ShowTipWindow("下载文件失败，请重试");
                }
            }, null);
        }

        private void OpenFile(string lid, string downloadFilePath, string mime)
        {
            // A null or empty path only hides the mask; an existing file is opened by mime type.
            if (!string.IsNullOrEmpty(downloadFilePath))
            {
                if (!System.IO.File.Exists(downloadFilePath))
                {
                    ShowTipWindow("找不到要编辑的文件，请重试");
                    return;
                }
                // The mask is hidden through BeginInvoke because this method can run on a
                // thread-pool thread after DownloadFile finishes.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                }));

                // The comparison is exact and case-sensitive: "ppt" opens in PowerPoint and "doc"
                // in Word. Any other mime value only hides the mask. A non-empty error string from
                // the handler is shown as a tip.
                if ("ppt".Equals(mime))
                {
                    string error = Managers.OfficeFileHandler.Inst.OpenPPT(lid, downloadFilePath);
                    if (!string.IsNullOrEmpty(error))
                    {
                        ShowTipWindow(error);
                        return;
                    }
                }
                else if ("doc".Equals(mime))
                {
                    var err = Managers.OfficeFileHandler.Inst.OpenWord(lid, downloadFilePath);
                    if (!string.IsNullOrEmpty(err))
                    {
                        ShowTipWindow(err);
                        return;
                    }
                }
            }
            else
            {
                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Shows a modal download window owned by the application's main window. A success tip
        /// appears only when the window reports downOk, and any exception is logged. The mask is
        /// hidden afterwards in every case.
        /// </summary>
        private void DownloadProcess(string url, string filePath)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    var win = new AlneTro.Widgets.DownloadWindow(url, filePath, true) { Owner = Application.Current.MainWindow };
                    win.ShowDialog();
                    if (win.downOk)
                    {
                        App.Log.Info("下载完成");
                        var tipWindow = new TipWindow(TipOptions.GetTipOption(TipType.SUCCESS, "下载完成", Sizes.Medium, Theme.LIGHT, 2500, false, true));
                        tipWindow.Show(this);
                    }
                }
                catch (Exception ex)
                {
                    App.Log.Error($"下载失败" + ex.Message);
                }
                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
            }));
        }

        #endregion 处理文件操作

        /// <summary>
        /// Runs on the dispatcher. Loads with a null URL, about:blank, or a child frame are
        /// ignored, so only real main-frame loads settle the layouts and stop the fallback timer.
        /// </summary>
        private void Ctrl_FrameLoadEnd(object sender, CefSharp.FrameLoadEndEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (e.Url == null || "about:blank".Equals(e.Url) || !e.Frame.IsMain)
                    return;
                // Status 200 or 0 hides the error layout; any other code, such as 404 or 500,
                // shows it.
                var visibility = e.HttpStatusCode == 200 || e.HttpStatusCode == 0 ? Visibility.Collapsed : Visibility.Visible;
                ChangeErrorLayoutVisibleEvent?.Invoke(this, visibility);
                ChangeLoadMaskVisibleEvent?.Invoke(this, Visibility.Collapsed);
                ChangeWaitLayoutVisibleEvent?.Invoke(this, Visibility.Collapsed);
                Timer.Stop();
            }));
        }

        #region 按钮事件

        /// <summary>
        /// The close button minimizes to the tray instead of closing; only QuitApp or the tray's
        /// menu item ends the application.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            MinimizeWindow2Tray();
        }

        private void TabControl_CloseWindowEvent(object sender, EventArgs e)
        {
            MinimizeWindow2Tray();
        }

        /// <summary>
        /// <para>最小化窗口到系统托盘</para>
        /// </summary>
        private void MinimizeWindow2Tray()
        {
            ChangeWindowState(WindowState.Minimized);
            ShowInTaskbar = false;
            AlneTro.View.MarkerWindow.Inst.Hide();
        }

        private void TabControl_MoveWindowEvent(object sender, MouseEventArgs e)
        {
            // Window.DragMove throws unless the left mouse button is pressed, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            if (tabControl.HasItems)
            {
                // Raises a refresh for the selected tab; if the selected item is not a TabItem,
                // the event carries null.
                RefreshTabItemEvent?.Invoke(this, tabControl.SelectedItem as TabItem);
            }
        }

        #endregion 按钮事件

        private void TabControl_CloseTabItemEvent(object sender, JalleRen.Controls.TabControlEx.CloseTabItemEventArgs e)
        {
            // The tab control's wait layout is shown for 500 ms; the hiding call runs on a
            // thread-pool thread after the delay.
            tabControl.ChangeWaitLayoutVisible(Visibility.Visible);
            Task.Delay(500).ContinueWith(_ =>
            {
                tabControl.ChangeWaitLayoutVisible(Visibility.Collapsed);
            });
        }

        private void TabControl_ChangSelectionTabEvent(object sender, EventArgs e)
        {
            // Same 500 ms wait-layout pulse as for closing a tab, raised when the selected tab
            // changes.
            tabControl.ChangeWaitLayoutVisible(Visibility.Visible);
            Task.Delay(500).ContinueWith(_ =>
            {
                tabControl.ChangeWaitLayoutVisible(Visibility.Collapsed);
            });
        }

        /// <summary>
        /// 窗口加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The maximum size is the work area plus 14 in each direction, for example 1934x1054
            // for a 1920x1040 work area.
            var size = SystemParameters.WorkArea;
            MaxWidth = size.Width + 14;
            MaxHeight = size.Height + 14;
            tabControl.MoveWindowEvent += TabControl_MoveWindowEvent;
            tabControl.CloseWindowEvent += TabControl_CloseWindowEvent;
            tabControl.CloseTabItemEvent += TabControl_CloseTabItemEvent;
            tabControl.ChangSelectionTabEvent += TabControl_ChangSelectionTabEvent;
            tabControl.RefreshPageEvent += TabControl_RefreshPageEvent;
            // Runs after the tab control events are hooked up; it may maximize the window on
            // narrow screens.
            InitWindowState();
        }

        /// <summary>
        /// 窗口卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewMainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes the constructor and NewMainWindow_Loaded subscriptions. tabControl is cleared
            // last because the unsubscriptions above still need it.
            DestroyNotifyIcon();
            Messenger.Default.Unregister(this);
            Loaded -= NewMainWindow_Loaded;
            Unloaded -= NewMainWindow_Unloaded;
            tabControl.MoveWindowEvent -= TabControl_MoveWindowEvent;
            tabControl.CloseWindowEvent -= TabControl_CloseWindowEvent;
            tabControl.CloseTabItemEvent -= TabControl_CloseTabItemEvent;
            tabControl.ChangSelectionTabEvent -= TabControl_ChangSelectionTabEvent;
            tabControl.RefreshPageEvent -= TabControl_RefreshPageEvent;
            tabControl = null;
        }

        /// <summary>
        /// 初始化窗口状态
        /// </summary>
        private void InitWindowState()
        {
            var size = SystemParameters.WorkArea.Size;
            // Compares against windowLimitWith; work areas wider than that keep the size set in
            // XAML and ChangeWindowWidth.
            if (size.Width <= windowLimitWith)
            {
                WindowState = WindowState.Maximized;
            }
        }

        //接收浏览器拖拽文件退出的事件
        private void WebBrowser_DragLeave(object sender, DragEventArgs e)
        {
            // Relays the browser's drag-leave to FileDragLeaveEvent subscribers; the drag
            // arguments are passed as the event args.
            FileDragLeaveEvent?.Invoke(this, e);
        }

        public void DestroyNotifyIcon()
        {
            // Runs synchronously on the dispatcher. It is reached from QuitApp, the teaching-exit
            // handler, the error logout and Unloaded, and does nothing if the icon was never
            // created.
            Dispatcher.Invoke(new Action(() =>
            {
                if (notifyIcon != null)
                {
                    notifyIcon.Visible = false;
                    notifyIcon.Dispose();
                }
            }));
        }

        /// <summary>
        /// 窗体加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolPane_ContentRendered(object sender, EventArgs e)
        {
            Task<int> getCourseTask;
            // Lecture mode skips all of this. Otherwise the wait layout is shown and the course
            // fetch is started. The service dialogs are then shown, and the rest runs only after
            // they finish.
            if (!_IsLecture)
            {
                ChangeWaitLayoutVisibleEvent?.Invoke(this, Visibility.Visible);
                getCourseTask = CurriculumApi.Inst.GetCourseAsync();
                ShowServiceInfoWindowAsync().ContinueWith(task =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        ChangeWaitLayoutVisibleEvent?.Invoke(this, Visibility.Collapsed);
                        // Waits for the course fetch started above and rethrows its exception if
                        // it failed; only then is the course state checked.
                        getCourseTask.GetAwaiter().GetResult();
                        CheckCurriculum();
                    }));
                });
            }
        }

        private void CheckCurriculum()
        {
            if (_IsLecture) return;
            // Fetches the course again and blocks the dispatcher thread until it finishes, so
            // IsExistTeachingCourse reflects the server state.
            CurriculumApi.Inst.GetCourseAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            if (CurriculumApi.Inst.IsExistTeachingCourse)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var win = new JalleRen.Controls.GeneralWindow.ConfirmWindow("互动课堂遇到了点小问题，是否恢复您意外结束的课程？", "提示", "恢复课程", "不用了", true, true) { Owner = Inst };
                    win.ShowDialog();
                    // Confirming restores the course: the marker detail is collapsed and the
                    // marker window shown. The teaching client is started if not running and then
                    // told the course id. Declining removes the stored course without waiting for
                    // the call.
                    if (win.RetCode == JalleRen.Controls.GeneralWindow.ConfirmWindowRetCode.ENSURE)
                    {
                        Messenger.Default.Send(false, "ChangeMarkerDetailState");
                        AlneTro.View.MarkerWindow.Inst.InitAndShow(this);
                        if (!AlneTro.Core.Helpers.IPCHelper.TeachingIsRuning())
                        {
                            AlneTro.Core.Helpers.IPCHelper.StartNoUITeachingClientWithToken();
                        }
                        AlneTro.Core.Helpers.IPCHelper.MessageTeachingCurriculumIdAndShowUI(CurriculumApi.Inst.GetCourseId().ToString());
                    }
                    else
                    {
                        CurriculumApi.Inst.RemoveCurriculumAsync().ConfigureAwait(false);
                    }
                }));
            }
        }
        private async Task ShowServiceInfoWindowAsync()
        {
            // Nothing is shown when the service list is null or has no entry whose ProductType
            // equals the EKT enum name.
            var userServices = await AlneTro.Core.Account.Inst.GetUserServiceAsync(false);
            if (userServices is null)
            {
                return;
            }
            var ektService = userServices.FirstOrDefault(us => us.ProductType == JalleRen.Core.Model.UserService.UserServiceProductType.EKT.ToString());
            if (ektService is null)
            {
                return;
            }
            // The two windows are shown one after the other, renewal first; each is modal.
            await ShowServiceRenewalWindowAsync(ektService);
            await ShowServiceIntroduceWindowAsync(ektService);
        }
        private async Task ShowServiceRenewalWindowAsync(JalleRen.Core.Model.UserService.UserService ektService)
        {
            // Example: with a threshold setting of 7, a service with 10 days left returns here,
            // while one with 5 days left goes on to query the guide.
            if (ektService.LeftDay > Properties.Settings.Default.NumberOfDaysWillRemindServiceRenewal)
            {
                return;
            }
            var apiResp = await AlneTro.Core.Helpers.ApiClientHelper.Default.GuideApi.QueryUserGuideAsync(Properties.Settings.Default.EktServiceExpirationReminderId, false, ektService.EndDate);
            // The window opens only when the guide call succeeds at business level and its body
            // asks for display.
            if (apiResp.BizSuccess && apiResp.Body != null && apiResp.Body.Display)
            {
                ViewModel.ViewModelLocator.ServiceRenewalViewModel.SetData(AlneTro.Core.Account.Inst.TeacherName, ektService);
                var win = new View.ServiceRenewalWindow
                {
                    Owner = this
                };
                win.ShowDialog();
            }
        }
        private async Task ShowServiceIntroduceWindowAsync(JalleRen.Core.Model.UserService.UserService ektService)
        {
            var ektServiceType = JalleRen.Core.Util.EnumUtil.TryParseOrDefaultNull<JalleRen.Core.Model.UserService.EKTServiceType>(ektService.EktProductEnum);
            if (ektServiceType.HasValue)
            {
                // An unparsable product value shows nothing. EKT_CXB uses its own guide id
                // setting, and any other parsed value uses the other setting.
                var guideId = ektServiceType == JalleRen.Core.Model.UserService.EKTServiceType.EKT_CXB ? Properties.Settings.Default.EktCxbServiceIntroduceGuidId : Properties.Settings.Default.EktHdbServiceIntroduceGuidId;
                var apiResp = await AlneTro.Core.Helpers.ApiClientHelper.Default.GuideApi.QueryUserGuideAsync(guideId, false, null);
                if (apiResp.BizSuccess && apiResp.Body != null && apiResp.Body.Display)
                {
                    var win = new View.ServiceIntroduceWindow(ektServiceType.Value)
                    {
                        Owner = this
                    };
                    win.ShowDialog();
                }
            }
        }
        #region 小窗口

        /// <summary>
        /// TipWindow提示
        /// </summary>
        /// <param name="tipMessage"></param>
        private void ShowTipWindow(string tipMessage)
        {
            // Marshals to the dispatcher with Invoke, so thread-pool callers such as
            // DownloadFile's worker can use it; it shows an error-styled tip owned by this window.
            Dispatcher.Invoke(new Action(() =>
            {
                //提示框
                var options = TipOptions.GetTipOption(TipType.ERROR, tipMessage, Sizes.Medium, Theme.DRAK, 2500, false, true);
                var tipWindow = new TipWindow(options);
                tipWindow.Show(this);
            }));
        }
        #endregion 小窗口

        #region 工具相关操作
        #region 升级VIP
        private void UpgradeVIP(string obj)
        {
            // The message payload is ignored; the event is raised only when at least one tab
            // exists.
            if (tabControl.HasItems)
            {
                UpgradeVIPEvent?.Invoke(this, null);
            }
        }
        #endregion

        #endregion
        private void TabControl_RefreshPageEvent(object sender, EventArgs e)
        {
            // Same as the reload button: raises a refresh for the selected tab, if any tabs exist.
            if (tabControl.HasItems)
            {
                RefreshTabItemEvent?.Invoke(this, tabControl.SelectedItem as TabItem);
            }
        }
    }
}
