using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using JalleRen.Controls.Controls;
using JalleRen.Controls.Core.Enums;
using JalleRen.Controls.CustomWebBrowser;
using JalleRen.Controls.MessageTips;
using JalleRen.Controls.ViewModel;
using JalleRen.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ContextMenu = System.Windows.Forms.ContextMenu;
using CustomWebBrowser = JalleRen.Controls.CustomWebBrowser;
using MessageTips = JalleRen.Controls.MessageTips;
using MvvmLight = GalaSoft.MvvmLight;
using NotifyIcon = System.Windows.Forms.NotifyIcon;

namespace AlneTro
{
    /// <summary>
    /// IclassMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IclassMainWindow : Window
    {
        public static IclassMainWindow Inst;
        private const Double _WidthProportion = 1.28;
        private const Double _HeightProportion = 1.08;

        private NotifyIcon notifyIcon;
        private ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItem;
        private System.ComponentModel.IContainer components;

        private string _Url = null;
        private Boolean _IsLecture = false;
        private Boolean _IsUpdateUrl = true;
        private Int32 windowLimitWith = 1536;
        private DispatcherTimer Timer;

        private Int32 ReloadCount = 0;

        public const Int32 MAX_TABCOUNT = 15;

        public IclassMainWindow()
        {
            InitializeComponent();
            Inst = this;
            _IsLecture = App.IsLecture;
            ChangeWindowWidth();

            this.Loaded += TemplateWindow_Loaded;
            this.Unloaded += TemplateWindow_Unloaded;
            InitialTray();
            MvvmLight.Messaging.Messenger.Default.Send<String>(String.Empty, "MainWindow_Init");
            MvvmLight.Messaging.Messenger.Default.Register<String>(this, "ExecuteScript", ExecuteScript);
            MvvmLight.Messaging.Messenger.Default.Register<String>(this, "MainWindow_UpgradeVIP", UpgradeVIP);
            MvvmLight.Messaging.Messenger.Default.Register<String>(this, "JumpAddress", JumpAddress);
            MvvmLight.Messaging.Messenger.Default.Register<WindowState>(this, "ChangeMainWindowState", ChangeWindowState);
            MvvmLight.Messaging.Messenger.Default.Register<String>(this, "ShowTipWindow", ShowTipWindow);
            StateChanged += Window_StateChanged;
            App.GetCurrentApp().LogoutCompleted += MainWindow_LogoutCompleted;
            App.GetCurrentApp().ErrorLogoutCompleted += MainWindow_ErrorLogoutCompleted;
            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromSeconds(15);
            Timer.Tick += Timer_Tick;
            Timer.Start();
        }

        private void Window_StateChanged(Object sender, EventArgs e)
        {
            switch (WindowState)
            {
                // 最小化操作
                case WindowState.Minimized:
                    MinimizeFormOperations();
                    break;
                case WindowState.Normal:
                case WindowState.Maximized:
                    NormalFormOperations();
                    break;
            }
            ChangeWindowWidth();
            ChangeWindowState(WindowState);
        }

        /// <summary>
        /// 最小化操作
        /// </summary>
        private void MinimizeFormOperations()
        {
            Dispatcher.Invoke(() =>
            {
                View.MarkerWindow.Inst.Hide();
                ChangeLoadVisible(Visibility.Visible, CustomLoadType.DEFAULT);
                ShowInTaskbar = !JalleRen.IPC.MessageUtil.ClientRunningStatusUtil.TeachingIsRuning();
                if (JalleRen.Core.Managers.TokenManager.Inst.IsShouldRefresh())
                {
                    tabControl.SelectedIndex = 0;
                    LoadUrl();
                    OpenTabItem(new ChromeTabItemViewModel
                    {
                        IsNewTab = false,
                        IsRefreshTab = true,
                        Url = _Url
                    });
                }
            });
        }

        /// <summary>
        /// 普通操作
        /// </summary>
        private void NormalFormOperations()
        {
            Dispatcher.Invoke(() =>
            {
                CheckMarkerWindowShow();
                ShowInTaskbar = true;
                Task.Delay(500).ContinueWith(_ =>
                {
                    ChangeLoadVisible(Visibility.Collapsed);
                });
            });
        }

        /// <summary>
        /// 检查教鞭显示
        /// </summary>
        private void CheckMarkerWindowShow()
        {
            if (Core.CurriculumApi.Inst.IsExistTeachingCourse)
            {
                Dispatcher.Invoke(() =>
                {
                    View.MarkerWindow.Inst.InitAndShow(this);
                });
            }
        }

        /// <summary>
        /// 初始化托盘
        /// </summary>
        private void InitialTray()
        {
            try
            {
                this.components = new System.ComponentModel.Container();
                contextMenu = new ContextMenu(); // 托盘按钮右键菜单
                notifyIcon = new NotifyIcon(this.components);//创建一个托盘对象
                notifyIcon.Text = "学科网e备课";
                var icon = _IsLecture ? "logo-lecture.ico" : "logo.ico";
                notifyIcon.Icon = new System.Drawing.Icon(icon);//托盘对象图标
                notifyIcon.ContextMenu = contextMenu;//给托盘赋予菜单
                notifyIcon.Visible = true;//托盘按钮可见
                notifyIcon.MouseClick += notifyIcon_MouseClick;
                menuItem = new System.Windows.Forms.MenuItem();
                menuItem.Index = 0;
                menuItem.Text = "退出";
                menuItem.Click += new System.EventHandler(exit_Click);
                contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { menuItem });
            }
            catch (Exception ex)
            {
                ShowTipWindow("系统托盘初始化错误");
                App.Log.Error("系统托盘初始化错误", ex);
            }
        }

        /// <summary>
        /// 托盘鼠标左键单机事件
        /// </summary>
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (Core.Helpers.IPCHelper.TeachingIsRuning())
                {
                    MvvmLight.Messaging.Messenger.Default.Send<Boolean>(true, "JumpCurriculumAction");
                }
                else
                {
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

        /// <summary>
        /// 托盘退出按钮点击按钮事件
        /// </summary>
        private void exit_Click(Object sender, EventArgs e)
        {
            QuitApp();
        }

        private void TemplateWindow_Unloaded(Object sender, RoutedEventArgs e)
        {
            DestroyNotifyIcon();
            MvvmLight.Messaging.Messenger.Default.Unregister(this);
            Loaded -= TemplateWindow_Loaded;
            Unloaded -= TemplateWindow_Unloaded;
            tabControl = null;
        }

        private void TemplateWindow_Loaded(Object sender, RoutedEventArgs e)
        {
            LoadUrl();
            CreateTabItem(new ChromeTabItemViewModel { Url = _Url, IsShowClosedBtn = false, IsShowIcon = true, TargetName = "Home", IsShowLeftControl = true });
        }

        private void LoadUrl()
        {
            var suffixUrl = $"/#/";
            if (this.DataContext is ViewModel.MainWindowViewModel main)
            {
                if (main.CurrentOperationType?.Id == 2)
                {
                    suffixUrl = "/#/synergy/list/-1";
                }
            }
            _Url = $"{JalleRenUrl.LectureLocalWebUrl}{suffixUrl}?token={Core.Account.Inst?.AccessToken}&baseHost={Core.Helpers.SSOHelper.GetHost(JalleRenUrl.LectureUrl)}&isLecture={_IsLecture.ToString().ToLower()}";
            App.Log.Info($"加载地址：{JalleRenUrl.LectureLocalWebUrl}{suffixUrl}");
        }

        private void OnITSJSEvent(String ev, JObject jo)
        {
            try
            {
                App.Log.Info(string.Format("课堂进行操作，操作参数：{0}", jo));
                Widgets.WebView.ITSJSEVENT evt = (Widgets.WebView.ITSJSEVENT)Enum.Parse(typeof(Widgets.WebView.ITSJSEVENT), ev);
                if (!Widgets.WebView.ITSJSEVENT.START_TEACHING.Equals(evt) && !Widgets.WebView.ITSJSEVENT.PREVIEW_FILE.Equals(evt))
                {
                    ChangeLoadVisible(Visibility.Visible, CustomLoadType.IMMERSIVE);
                }
                var url = jo["url"]?.ToObject<string>();
                if (!string.IsNullOrEmpty(url))
                {
                    App.Log.Info($"地址：{url}");
                }
                if (Widgets.WebView.ITSJSEVENT.DOWNLOAD_FILE.Equals(evt))
                {
                    var fileName = jo["fileName"]?.ToObject<string>();
                    Core.Helpers.MainWindowHelper.DownloadFile(url, fileName);
                }
                else if (Widgets.WebView.ITSJSEVENT.OPEN_FILE_IN_PPT.Equals(evt))
                {
                    Core.Helpers.MainWindowHelper.OpenFile(jo);
                }
                else if (Widgets.WebView.ITSJSEVENT.OPEN_WEB_PAGE.Equals(evt))
                {
                    Core.Helpers.MainWindowHelper.OpenWebPage(url);
                }
                else if (Widgets.WebView.ITSJSEVENT.START_TEACHING.Equals(evt))
                {
                    Core.Helpers.MainWindowHelper.StartTeaching(jo);
                }
                else if (Widgets.WebView.ITSJSEVENT.PREVIEW_FILE.Equals(evt))
                {
                    Core.Helpers.MainWindowHelper.PreviewFile(jo);
                }
                else if (Widgets.WebView.ITSJSEVENT.RELOAD.Equals(evt))
                {
                    if (ReloadCount > 10)
                    {
                        App.Log.Error($"重载页面过多不再重载ReloadCount:{ReloadCount}");
                        ReloadCount = 0;
                    }
                    else
                    {
                        LoadUrl();
                        ReloadCount++;
                        var reloadUrl = _Url;
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            OpenTabItem(new ChromeTabItemViewModel
                            {
                                IsNewTab = false,
                                IsRefreshTab = true,
                                Url = reloadUrl
                            });
                        }));
                    }
                }
                else if (Widgets.WebView.ITSJSEVENT.REFRESH_USER_SERVICE.Equals(evt))
                {
                    Core.Helpers.MainWindowHelper.RefreshUserService();
                }
                else if (Widgets.WebView.ITSJSEVENT.OPEN_TAB.Equals(evt))
                {
                    ChromeTabItemViewModel model = null;
                    Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            model = JsonConvert.DeserializeObject<ChromeTabItemViewModel>(jo.ToString());
                            if (this.DataContext is ViewModel.MainWindowViewModel main)
                            {
                                switch (model.OperationType)
                                {
                                    case OperationTypeEnum.CLASS:
                                        _IsUpdateUrl = false;
                                        main.CurrentOperationType = main.OperationType.FirstOrDefault(s => s.Id == 1);
                                        break;
                                    case OperationTypeEnum.TEACH:
                                        _IsUpdateUrl = false;
                                        main.CurrentOperationType = main.OperationType.FirstOrDefault(s => s.Id == 2);
                                        break;
                                    default:
                                        _IsUpdateUrl = false;
                                        main.CurrentOperationType = main.OperationType.FirstOrDefault(s => s.Id == 1);
                                        break;
                                }
                            }
                            if (model != null)
                            {
                                OpenTabItem(model);
                            }
                        }
                        catch (Exception ex)
                        {
                            App.Log.Error(ex);
                            Console.WriteLine(ex.Message);
                        }
                    });
                }
                else
                {
                    ChangeLoadVisible(Visibility.Collapsed);
                }
            }
            catch (Exception ex)
            {
                ChangeLoadVisible(Visibility.Collapsed);
                Console.WriteLine(ex);
                App.Log.Error($"OnITSJSEvent", ex);
            }
        }

        private void OpenTabItem(ChromeTabItemViewModel model)
        {
            Dispatcher.Invoke(() =>
            {
                ChangeLoadVisible(Visibility.Visible);
            });
            if (model.IsCloseCurrentTab)
            {
                CloseCurrTabItem();
            }
            if (model.IsNewTab)
            {
                CreateTabItem(model);
            }
            else if (model.IsRefreshTab)
            {
                if (tabControl.SelectedItem as TabItem is { } item)
                {
                    if (item.Content is CustomWebBrowser.BrowserPage page)
                    {
                        if (string.IsNullOrEmpty(model.Url))
                        {
                            page.LoadUrl();
                        }
                        else
                        {
                            page.Load(model.Url);
                        }
                    }
                }
            }
        }

        private void CloseCurrTabItem()
        {
            if (tabControl.HasItems)
            {
                if (tabControl.SelectedItem is TabItem item)
                {
                    if (item.Content is CustomWebBrowser.BrowserPage)
                    {
                        var oldPage = item.Content as CustomWebBrowser.BrowserPage;
                        oldPage?.Dispose();
                        oldPage = null;
                    }
                    item.Content = null;
                    tabControl.Items.Remove(item);
                }
            }
        }

        private void CreateTabItem(ChromeTabItemViewModel model)
        {
            Dispatcher.Invoke(() =>
            {
                ChangeLoadVisible(Visibility.Visible);
            });
            var item = GetTabItemByTargetName(model.TargetName);
            if (item != null)
            {
                if (model.IsRefreshTab)
                {
                    if (item.Content is CustomWebBrowser.BrowserPage page)
                    {
                        page.LoadUrl();
                    }
                }
                tabControl.SelectedItem = item;
            }
            else
            {
                #region 创建新的
                if (tabControl.Items.Count > MAX_TABCOUNT)
                {
                    ShowTipWindow("当前选项卡数量不可再增加，请关闭其他选项卡进行操作");
                    return;
                }
                if (string.IsNullOrEmpty(model.IconImageUri))
                {
                    model.IconImageUri = _IsLecture ? "/AlneTro;component/logo-lecture.ico" : "/AlneTro;component/logo.ico";
                }
                var browser = new Widgets.WebView.CustomWebBrowserWithITSJSControl();
                browser.ITSJS.On_ITSJS_Event += OnITSJSEvent;
                browser.LifeSpanHandler = new CustomWebBrowser.OpenPageSelf();
                browser.MenuHandler = new CustomWebBrowser.WebBrowserMenuHandler();
                browser.DialogHandler = new CustomWebBrowser.CustomFileDialog();//自定义上传路径
                browser.IsShowDefaultLoading = false;
                this.tabControl.WebBrowserControl = browser;
                this.tabControl.WebBrowserControl.AllowDrop = true;//解决拖动文件到浏览器导致崩溃 可能会导致应用程序死锁
                //添加文件拖入离开事件
                this.tabControl.DragLeave += WebBrowser_DragLeave;
                this.tabControl.CreateNewTab(model);
                #endregion
            }
            this.EvaluateScript(null, model.ExecuteScript);
        }

        private void TabControl_PreviewKeyDown(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) && System.Windows.Input.Keyboard.IsKeyDown(Key.F9))
            {
                MvvmLight.Messaging.Messenger.Default.Send<string>(String.Empty, "ChangeErrorFeedBackVisibility");
            }
        }

        private void WebBrowser_DragLeave(Object sender, System.Windows.DragEventArgs e)
        {
            this.EvaluateScript(null, "window.fileDragLeave()");
        }

        private void TabControl_SelectionChanged(Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (tabControl != null)
            {
                if (tabControl.HasItems)
                {
                    ChangeLoadVisible(Visibility.Visible);
                }
                if (tabControl.SelectedItem as CustomTabItem is { } ctItem)
                {
                    if (ctItem.Content is BrowserPage async && async.WebBrowser.IsBrowserInitialized)
                    {
                        Task.Delay(600).ContinueWith(t =>
                        {
                            ChangeLoadVisible(Visibility.Collapsed);
                        });
                    }
                    if (ctItem.DataContext as ChromeTabItemViewModel is { } model)
                    {
                        this.LeftControl.Visibility = model.IsShowLeftControl && !model.IsPreview ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
        }

        private TabItem GetTabItemByTargetName(String targetName)
        {
            foreach (var item in tabControl.Items)
            {
                if (item is TabItem tabItem)
                {
                    if (tabItem.DataContext is ChromeTabItemViewModel model)
                    {
                        if (!string.IsNullOrEmpty(targetName) && targetName == model.TargetName)
                        {
                            return tabItem;
                        }
                    }
                }
            }
            return null;
        }

        private void ChangeWindowWidth()
        {
            var size = SystemParameters.WorkArea.Size;
            switch (WindowState)
            {
                default:
                    break;
                case WindowState.Normal:
                    this.window.Width = size.Width / _WidthProportion;
                    this.window.Height = size.Height / _HeightProportion;
                    break;
                case WindowState.Maximized:
                    this.window.Width = size.Width;
                    this.window.Height = size.Height;
                    break;
                case WindowState.Minimized:
                    break;
            }
        }

        private void Tab_MoveWindowEvent(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (System.Windows.Input.MouseButtonState.Pressed == e.LeftButton)
            {
                this.DragMove();
            }
        }

        private void Tab_ChangeWindowStateEvent(Object sender, WindowState e)
        {
            ChangeWindowState(e);
        }

        public void ChangeWindowState(WindowState state)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (state != WindowState)
                {
                    this.loadControl.LoadingBackground = System.Windows.Media.Brushes.White;
                    this.loadControl.Visibility = Visibility.Visible;
                }
                switch (state)
                {
                    default:
                        break;
                    case WindowState.Normal:
                        WindowState = System.Windows.WindowState.Normal;
                        break;
                    case WindowState.Minimized:
                        WindowState = System.Windows.WindowState.Minimized;
                        break;
                    case WindowState.Maximized:
                        WindowState = System.Windows.WindowState.Maximized;
                        break;
                }
            });
        }

        private void MainWindow_LogoutCompleted()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (View.MarkerWindow.IsExistInst)
                {
                    View.MarkerWindow.Inst.Close();
                }
                App.GetCurrentApp().LogoutCompleted -= MainWindow_LogoutCompleted;
                LoginWebWindow window = new LoginWebWindow();
                this.Close();
                window.Show();
            });
        }

        private void MainWindow_ErrorLogoutCompleted()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (View.MarkerWindow.IsExistInst)
                {
                    View.MarkerWindow.Inst.Close();
                }
                DestroyNotifyIcon();
                App.GetCurrentApp().ErrorLogoutCompleted -= MainWindow_ErrorLogoutCompleted;
            });
        }

        private void Timer_Tick(Object sender, EventArgs e)
        {
            ChangeLoadVisible(Visibility.Collapsed);
            Timer.Stop();
        }

        private void ShowTipWindow(String tipMessage)
        {
            Dispatcher.Invoke(() =>
            {
                TipOption options = TipOptions.GetTipOption(MessageTips.TipType.INFO, tipMessage, MessageTips.Sizes.Medium, MessageTips.Theme.LIGHT, 2500, false, true);
                TipWindow tipWindow = new TipWindow(options);
                tipWindow.Show(this);
            });
        }

        public void DestroyNotifyIcon()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (notifyIcon != null)
                {
                    notifyIcon.Visible = false;
                    notifyIcon.Dispose();
                }
            });
        }

        public void ChangeLoadVisible(Visibility visibility = Visibility.Visible, CustomLoadType loadType = CustomLoadType.DEFAULT)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.loadControl.LoadType = loadType;
                this.loadControl.Visibility = visibility;
            });
        }

        private void TabControl_CreateNewTabEvent(Object sender, string url)
        {
            this.Dispatcher.Invoke(() =>
            {
                CreateTabItem(new ChromeTabItemViewModel
                {
                    Url = url
                });
            });
        }

        public void QuitApp(Boolean isQuit = true)
        {
            DestroyNotifyIcon();
            if (Core.CurriculumApi.Inst.IsTeaching)
            {
                ChangeWindowState(WindowState.Normal);
                AlneTro.Core.Helpers.IPCHelper.EndTeaching();
                Action onTeachingExited = null;
                onTeachingExited = () =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        View.MarkerWindow.Inst.Close();
                        ExitOperation(isQuit);
                        IPC.IPCEventResponsecs.TeachingExitedEvent -= onTeachingExited;
                    });
                };
                IPC.IPCEventResponsecs.TeachingExitedEvent += onTeachingExited;
            }
            else
            {
                ExitOperation(isQuit);
            }
        }

        private void ExitOperation(Boolean isQuit)
        {
            if (isQuit)
            {
                App.GetCurrentApp().ApplicationShutdown();
            }
            else
            {
                AlneTro.Core.CurriculumApi.Inst.RemoveTeachingCourse();
                App.GetCurrentApp().Logout();
            }
        }

        private void EvaluateScript(String documentId, String script = null)
        {
            if (string.IsNullOrEmpty(script))
            {
                script = $"if (document.getElementById('{documentId}')){{ document.getElementById('{documentId}').click() }}";
            }
            if (tabControl.SelectedContent is BrowserPage page && page.WebBrowser.IsBrowserInitialized == true)
            {
                page.WebBrowser?.GetBrowser()?.MainFrame?.EvaluateScriptAsync(script);
            }
        }

        private void Quit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var isQuit = true;
            if (sender is TextBlock block)
            {
                _ = Boolean.TryParse(block.Tag.ToString(), out isQuit);
            }
            QuitApp(isQuit);
            Close();
        }

        private void ExecuteScript(string obj)
        {
            if (tabControl.HasItems)
            {
                EvaluateScript(obj);
            }
        }

        private void UpgradeVIP(string obj)
        {
            if (tabControl.HasItems)
            {
                EvaluateScript("updateVipBtn");
            }
        }

        private void JumpAddress(string obj)
        {
            this.Dispatcher.Invoke(() =>
            {
                System.Threading.Thread.Sleep(100);
                if (_IsUpdateUrl)
                {
                    LoadUrl();
                    OpenTabItem(new ChromeTabItemViewModel
                    {
                        IsNewTab = false,
                        IsRefreshTab = true,
                        Url = _Url
                    });
                }
                _IsUpdateUrl = true;
            });
        }

        private void ToolPane_ContentRendered(Object sender, EventArgs e)
        {
            App.Log.Info($"页面渲染完成");
#if !DEBUG
            if (!_IsLecture)
            {
                ChangeLoadVisible(Visibility.Visible);
                Core.Helpers.MainWindowHelper.ShowServiceInfoWindowAsync().ContinueWith(new Action<Task>((task) =>
                {
                    ChangeLoadVisible(Visibility.Collapsed);
                    Task.Run(() =>
                    {
                        Core.Helpers.MainWindowHelper.CheckCurriculum();
                    });
                }));
            }
#endif
        }
    }
}
