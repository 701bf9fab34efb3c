/*
 * Extends the CefSharp WPF ChromiumWebBrowser with a templated surround: a zoom slider, reload and
 * close buttons, a loading mask and a load-error overlay. Its look comes from the default style
 * key set in the static constructor. Frame load events drive the error state: FrameLoadStart
 * clears IsLoadError and sets a network error when no internet connection is found, and
 * FrameLoadEnd sets the error text and image from the main frame's HTTP status. The error setters
 * queue their writes on the dispatcher, so they can be called from CefSharp's own threads. Load,
 * Close and OnNewWindow wrap navigation, teardown and pop-up requests.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using CefSharp;
using CefSharp.Wpf;
using JalleRen.Core;
using JalleRen.Core.Util;
using JalleRen.Controls.Controls;

namespace JalleRen.Controls.CustomWebBrowser
{
    public class CustomWebBrowserControl : ChromiumWebBrowser
    {
        /// <summary>
        /// 关闭按钮
        /// </summary>
        public static readonly RoutedEvent CloseButtonClickedEvent = EventManager.RegisterRoutedEvent("CloseButtonClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustomWebBrowserControl));


        /// <summary>
        /// These fields are assigned in the static constructor with these defaults: Left, Bottom,
        /// no margin, Collapsed, true, Loading_1, a corner radius of 12 and true.
        /// </summary>
        public static DependencyProperty PlottingScaleHorizontalAlignmentProperty;
        public static DependencyProperty PlottingScaleVerticalAlignmentProperty;
        public static DependencyProperty PlottingScaleMarginProperty;
        public static DependencyProperty PlottingScaleVisibilityProperty;
        public static DependencyProperty IsShowDefaultLoadingProperty;
        public static DependencyProperty LoadingTypeProperty;
        public static DependencyProperty MaskLayerCornerRadiusProperty;
        public static DependencyProperty IsAutoZoomProperty;

        static CustomWebBrowserControl()
        {
            PlottingScaleHorizontalAlignmentProperty = DependencyProperty.Register("PlottingScaleHorizontalAlignment", typeof(HorizontalAlignment), typeof(CustomWebBrowserControl), new PropertyMetadata(HorizontalAlignment.Left));
            PlottingScaleVerticalAlignmentProperty = DependencyProperty.Register("PlottingScaleVerticalAlignment", typeof(VerticalAlignment), typeof(CustomWebBrowserControl), new PropertyMetadata(VerticalAlignment.Bottom));
            PlottingScaleMarginProperty = DependencyProperty.Register("PlottingScaleMargin", typeof(Thickness), typeof(CustomWebBrowserControl));
            PlottingScaleVisibilityProperty = DependencyProperty.Register("PlottingScaleVisibility", typeof(Visibility), typeof(CustomWebBrowserControl), new PropertyMetadata(Visibility.Collapsed));
            IsShowDefaultLoadingProperty = DependencyProperty.Register("IsShowDefaultLoading", typeof(bool), typeof(CustomWebBrowserControl), new PropertyMetadata(true));

            LoadingTypeProperty = DependencyProperty.Register("LoadingType", typeof(CustomWebBrowserLoadingType), typeof(CustomWebBrowserControl), new PropertyMetadata(CustomWebBrowserLoadingType.Loading_1));
            MaskLayerCornerRadiusProperty = DependencyProperty.Register("MaskLayerCornerRadius", typeof(CornerRadius), typeof(CustomWebBrowserControl), new PropertyMetadata(new CornerRadius(12)));
            IsAutoZoomProperty = DependencyProperty.Register("IsAutoZoom", typeof(bool), typeof(CustomWebBrowserControl), new PropertyMetadata(true));

            // Makes the control look up a default style keyed to its own type, so that style's
            // template can provide the parts looked up in OnApplyTemplate.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomWebBrowserControl), new FrameworkPropertyMetadata(typeof(CustomWebBrowserControl)));

        }

        #region Properties


        /// <summary>
        /// 自定义水平对齐
        /// </summary>
        public HorizontalAlignment PlottingScaleHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(PlottingScaleHorizontalAlignmentProperty); }
            set { SetValue(PlottingScaleHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// 垂直对齐
        /// </summary>
        public VerticalAlignment PlottingScaleVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(PlottingScaleVerticalAlignmentProperty); }
            set { SetValue(PlottingScaleVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// 外边距
        /// </summary>
        public Thickness PlottingScaleMargin
        {
            get { return (Thickness)GetValue(PlottingScaleMarginProperty); }
            set { SetValue(PlottingScaleMarginProperty, value); }
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        public Visibility PlottingScaleVisibility
        {
            get { return (Visibility)GetValue(PlottingScaleVisibilityProperty); }
            set { SetValue(PlottingScaleVisibilityProperty, value); }
        }

        /// <summary>
        /// 是否显示加载动态图标 默认 值为True 加载动态图标
        /// </summary>
        public bool IsShowDefaultLoading
        {
            get { return (bool)GetValue(IsShowDefaultLoadingProperty); }
            set { SetValue(IsShowDefaultLoadingProperty, value); }
        }

        /// <summary>
        /// 加载图片类型
        /// </summary>
        public CustomWebBrowserLoadingType LoadingType
        {
            get { return (CustomWebBrowserLoadingType)this.GetValue(LoadingTypeProperty); }
            set { this.SetValue(LoadingTypeProperty, value); }
        }

        /// <summary>
        /// 蒙版层圆角
        /// </summary>
        public CornerRadius MaskLayerCornerRadius
        {
            get { return (CornerRadius)GetValue(MaskLayerCornerRadiusProperty); }
            set { SetValue(MaskLayerCornerRadiusProperty, value); }
        }

        /// <summary>
        /// 是否自动缩放 (如果两个控件一起用 设置一个true 另一个为false)
        /// </summary>
        public bool IsAutoZoom
        {
            get { return (bool)GetValue(IsAutoZoomProperty); }
            set { SetValue(IsAutoZoomProperty, value); }
        }

        /// <summary>
        /// 滑动事件
        /// </summary>
        public static readonly RoutedEvent SliderValueChangedEvent = EventManager.RegisterRoutedEvent(
           "SliderValueChanged", RoutingStrategy.Bubble, typeof(CustomRoutedEventHandler<double>),
           typeof(CustomWebBrowserControl));

        /// <summary>
        /// 值改变事件
        /// </summary>
        public event CustomRoutedEventHandler<double> SliderValueChanged
        {
            // This routed event carries the zoom slider's new value; Slider_ValueChanged raises
            // it, and it bubbles up the tree.
            add { AddHandler(SliderValueChangedEvent, value); }
            remove { RemoveHandler(SliderValueChangedEvent, value); }
        }

        public static readonly DependencyProperty IsUseDefaultErrorTipProperty =
            DependencyProperty.Register("IsUseDefaultErrorTip", typeof(bool), typeof(CustomWebBrowserControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否使用默认错误提示
        /// </summary>
        public bool IsUseDefaultErrorTip
        {
            get { return (bool)GetValue(IsUseDefaultErrorTipProperty); }
            set { SetValue(IsUseDefaultErrorTipProperty, value); }
        }


        /// <summary>
        /// 是否加载错误
        /// </summary>
        public static readonly DependencyProperty IsLoadErrorProperty = DependencyProperty.Register("IsLoadError", typeof(bool), typeof(CustomWebBrowserControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否加载错误
        /// </summary>
        public bool IsLoadError
        {
            get { return (bool)GetValue(IsLoadErrorProperty); }
            set
            {
                // The write is queued with BeginInvoke, so reading the property right after
                // setting it can still return the old value. Queued writes at the same priority
                // run in order, so setting false and then true leaves true.
                Dispatcher.BeginInvoke(new Action(() => { this.SetValue(IsLoadErrorProperty, value); }));
            }
        }

        /// <summary>
        /// 加载错误文本
        /// </summary>
        public static readonly DependencyProperty LoadErrorTextProperty = DependencyProperty.Register("LoadErrorText", typeof(string), typeof(CustomWebBrowserControl), new PropertyMetadata("请求失败"));

        /// <summary>
        /// 加载错误文本
        /// </summary>
        public string LoadErrorText
        {
            get { return (string)GetValue(LoadErrorTextProperty); }
            set
            {
                // Queued like IsLoadError; the registered default text applies until the first
                // queued write runs.
                Dispatcher.BeginInvoke(new Action(() => { this.SetValue(LoadErrorTextProperty, value); }));
            }
        }

        private string loadErrorImageUri;
        
        /// <summary>
        /// 加载错误图片URI
        /// </summary>
        public string LoadErrorImageUri
        {
            get
            {
                return loadErrorImageUri;
            }
            set
            {
                // The stored string is compared, not the image, so setting the same path twice
                // builds no new bitmap.
                if (loadErrorImageUri == value) return;

                loadErrorImageUri = value;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // RelativeOrAbsolute accepts paths such as /Resources/Images/net-error.png.
                    // The bitmap is built on the UI thread and handed to LoadErrorImage, whose
                    // setter queues the write again, so the image shows up two dispatcher hops
                    // after the path is set.
                    Uri uri = new Uri(value, UriKind.RelativeOrAbsolute);
                    if (uri != null)
                    {
                        BitmapImage bitmapImg = new BitmapImage(uri);
                        LoadErrorImage = bitmapImg;
                    }
                }));
            }
        }

        /// <summary>
        /// 加载错误图片
        /// </summary>
        public static readonly DependencyProperty LoadErrorImageProperty = DependencyProperty.Register("LoadErrorImage", typeof(ImageSource), typeof(CustomWebBrowserControl));

        /// <summary>
        /// 加载错误图片
        /// </summary>
        public ImageSource LoadErrorImage
        {
            get { return (ImageSource)GetValue(LoadErrorImageProperty); }
            // Private, so the image is set only through LoadErrorImageUri.
            private set
            {
                Dispatcher.BeginInvoke(new Action(() => { this.SetValue(LoadErrorImageProperty, value); }));
            }
        }
        
        /// <summary>
        /// 关闭按钮
        /// </summary>
        public event RoutedEventHandler CloseButtonClicked
        {
            add { AddHandler(CloseButtonClickedEvent, value); }
            remove { RemoveHandler(CloseButtonClickedEvent, value); }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomWebBrowserControl() : base()
        {
            //添加上下文菜单处理对象
            this.MenuHandler = new WebBrowserMenuHandler();

            // Handled in the preview phase, so these key checks run before the page content sees
            // the keys.
            this.PreviewKeyDown += CustomWebBrowser_PreviewKeyDown;
            //处理Frame加载开始事件
            this.FrameLoadStart += CustomWebBrowserControl_FrameLoadStart;
            //处理Frame加载结束事件
            this.FrameLoadEnd += CustomWebBrowserControl_FrameLoadEnd;
        }

        /// <summary>
        /// Runs for every frame, subframes included, so every load start clears the error flag
        /// before the connectivity check runs again.
        /// </summary>
        private void CustomWebBrowserControl_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            //初始化loadError为false
            IsLoadError = false;

            //判断工作环境是否有可用的外网连接
            if (!NetworkUtil.IsInternetConnected)
            {
                //更改loadError变量为true
                this.IsLoadError = true;
                //设置加载失败的错误文本内容
                this.LoadErrorText = Properties.Settings.Default.NetErrorTip + "，";
                //设置网络链接错误时的图片地址
                this.LoadErrorImageUri = "/Resources/Images/net-error.png";
            }
        }

        private void CustomWebBrowserControl_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // Any main-frame status other than 200 counts as an error, including 204 and 3xx. For example,
            // 404 shows "服务器异常，", while 400 and 304 fall through to "请求失败，".
            if (e.Frame.IsMain && e.HttpStatusCode != 200)
            {
                // Only a main-frame result sets the flag here; it is cleared again only by the
                // next FrameLoadStart.
                IsLoadError = true;

                // 408 is tested first because it is also greater than 400 and would otherwise get
                // the server-error text.
                if (e.HttpStatusCode == 408)
                {
                    LoadErrorText = "请求超时，";
                    //设置网络链接错误时的图片地址
                    LoadErrorImageUri = "/Resources/Images/request-failed.png";
                    return;
                }
                else if (e.HttpStatusCode > 400)
                {
                    LoadErrorText = "服务器异常，";
                    //设置网络链接错误时的图片地址
                    LoadErrorImageUri = "/Resources/Images/request-failed.png";
                    return;
                }
                // Reached for every non-200 status up to 400 except 408, including 0.
                LoadErrorText = "请求失败，";
                //设置网络链接错误时的图片地址
                LoadErrorImageUri = "/Resources/Images/request-failed.png";
            }

            
        }

        private void CustomWebBrowser_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Checks the live key state, so only left Ctrl with F12 opens the developer tools and
            // only left Shift with F5 reloads; the right-hand modifier keys are ignored.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.F12))
            {
                ShowDevTools();
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.F5))
            {
                this.Reload();
            }
        }

        /// <summary>
        /// 彻底关闭
        /// </summary>
        public void Close()
        {
            // Handlers are cleared before the browser closes. CloseBrowser(true) forces the close,
            // and Dispose runs in every case, so the control cannot be used afterwards.
            this.ClearHandlers();
            // The CEF close steps run only when the native browser exists; before initialization,
            // only the handlers are cleared and the control is disposed.
            if (this.IsBrowserInitialized && this.GetBrowser() != null)
            {
                this.CloseDevTools();
                this.GetBrowser().CloseBrowser(true);
            }

            this.Dispose();
            
        }
        /// <summary>
        /// 模版激活方法
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Each template part is optional and null-checked, so a template without PART_Slider,
            // PART_ReloadButton or PART_QuitButton only loses that feature. The Loaded handler
            // resets the slider to 1.
            base.OnApplyTemplate();
            //获取模版中的ValueChanged角色
            var valueChanged = (JalleRen.Controls.Controls.ZoomButtonControl)this.GetTemplateChild("PART_Slider");
            //注册值改变事件
            if (valueChanged != null) valueChanged.ZoomValueChanged += Slider_ValueChanged;

            //注册加载完毕事件，用于处理缩放控制按钮的值为1
            this.Loaded += CustomWebBrowserControl_Loaded;

            //注册重新刷新按钮单击事件
            var reloadButton = (Button)this.GetTemplateChild("PART_ReloadButton");
            if (reloadButton != null)
                reloadButton.Click += ReloadButton_Click;

            //注册关闭按钮事件
            var quitButton = (Button)this.GetTemplateChild("PART_QuitButton");
            if (quitButton != null)
                quitButton.Click += QuitButton_Click;
        }

        private void QuitButton_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the bubbling CloseButtonClicked event; the control does not close
            // itself, so closing is left to whoever handles the event.
            RaiseEvent(new RoutedEventArgs(CloseButtonClickedEvent, this));
        }

        private void ReloadButton_Click(object sender, RoutedEventArgs e)
        {
            this.Reload();
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is forwarded outward first, and then, when IsAutoZoom is true,
            // applied to the page.
            CustomRoutedEventArgs<double> args = new CustomRoutedEventArgs<double>(e.NewValue);
            args.RoutedEvent = CustomWebBrowserControl.SliderValueChangedEvent;
            args.Source = this;
            this.RaiseEvent(args);

            // InvariantCulture keeps a dot as the decimal separator, so 1.25 becomes
            // document.body.style.zoom=1.25 in every culture. The script is sent to the main frame
            // asynchronously, and its result is not awaited.
            if (IsAutoZoom)
                GetBrowser().MainFrame.EvaluateScriptAsync(string.Format(CultureInfo.InvariantCulture, "document.body.style.zoom={0}", e.NewValue));
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="url"></param>
        public void Load(string url)
        {
            // Before the native browser exists, only Address is recorded, and no navigation is
            // issued here.
            if (!IsBrowserInitialized)
            {
                Address = url;
                return;
            }

            if (Address == url || System.Web.HttpUtility.UrlDecode(Address) == url)
            {
                this.Reload();
                return;
            }
            Address = url;

            // The base Load is issued 30 ms later on a thread pool continuation, after Address has
            // already been updated; errors in that continuation are not observed.
            Task.Delay(30).ContinueWith(t =>
            {
                base.Load(url);
            });
        }

        private void CustomWebBrowserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Resets the zoom value to 1 each time the control is loaded.
            var zoomButton = (JalleRen.Controls.Controls.ZoomButtonControl)this.GetTemplateChild("PART_Slider");
            if (zoomButton != null) zoomButton.ZoomValue = 1;
        }

        /// <summary>
        /// 显示WebBrowser开发工具
        /// </summary>
        public void ShowDevTools()
        {
            var windowInfo = new CefSharp.WindowInfo();
            // The developer tools open as a pop-up window named devTools, whose parent is the
            // browser host's native window.
            windowInfo.SetAsPopup(base.WebBrowser.GetBrowser().GetHost().GetWindowHandle(), "devTools");
            GetBrowser().ShowDevTools(windowInfo, 0, 0);
        }

        /// <summary>
        /// 清除所有的句柄对象
        /// </summary>
        public void ClearHandlers()
        {
            // Sets all four handlers to null, including the context menu handler assigned in the
            // constructor, so none of them is handled by custom code afterwards.
            LifeSpanHandler = null;
            DownloadHandler = null;
            MenuHandler = null;
            KeyboardHandler = null;
        }

        #region NewWindow
        /// <summary>
        /// 处理新窗口
        /// </summary>
        public event EventHandler<TabControlEx.NewWindowEventArgs> StartNewWindow;

        /// <summary>
        /// 处理新窗口
        /// </summary>
        /// <param name="e">新窗口事件参数</param>
        public void OnNewWindow(TabControlEx.NewWindowEventArgs e)
        {
            // Any StartNewWindow subscriber takes over the request and this control does not
            // navigate; with no subscriber, the target URL opens in this same control through
            // Load.
            if (StartNewWindow != null)
            {
                StartNewWindow(this, e);
                return;
            }

            Load(e.TargetUrl);
        }
        #endregion
    }
}
