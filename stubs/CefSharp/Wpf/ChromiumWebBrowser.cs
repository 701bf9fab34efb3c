// Stand-in for CefSharp.Wpf.ChromiumWebBrowser and CefSharp.Wpf.CefSettings (CefSharp, not served).
// The control renders nothing. Its browser comes up when the control is loaded, as the real one
// does once it is shown. Loading an address fetches nothing: it reports a load that starts and ends
// with no HTTP response (status 0), as Chromium does for a load that is not an HTTP request.
// Objects registered for page script are kept in JavascriptObjectRepository; handlers are kept.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase
    {
    }

    public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
    {
        public static readonly DependencyProperty IsBrowserInitializedProperty =
            DependencyProperty.Register(nameof(IsBrowserInitialized), typeof(bool), typeof(ChromiumWebBrowser),
                new PropertyMetadata(false, (d, e) => ((ChromiumWebBrowser)d).IsBrowserInitializedChanged?.Invoke(d, e)));

        private volatile string address;
        private volatile Browser browser;

        public ChromiumWebBrowser()
        {
            JavascriptObjectRepository = new JavascriptObjectRepository();
            Loaded += OnLoaded;
        }

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        // Never raised: no page is fetched, so none fails and none has a title.
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event DependencyPropertyChangedEventHandler TitleChanged;

        public bool IsBrowserInitialized => (bool)GetValue(IsBrowserInitializedProperty);

        public bool IsDisposed { get; private set; }

        /// <summary>Always null: no page, no title.</summary>
        public string Title { get; }

        public IWebBrowser WebBrowser => this;

        public IJavascriptObjectRepository JavascriptObjectRepository { get; }

        public IContextMenuHandler MenuHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IDialogHandler DialogHandler { get; set; }

        /// <summary>Setting a new address loads it once the browser is up.</summary>
        public string Address
        {
            get { return address; }
            set
            {
                if (address == value) return;
                address = value;
                if (browser != null) Navigate(value);
            }
        }

        /// <summary>Null until the control has been loaded, and after Dispose.</summary>
        public IBrowser GetBrowser() => browser;

        public void Load(string url)
        {
            if (browser == null)
            {
                address = url;
                return;
            }
            Navigate(url);
        }

        public void Dispose()
        {
            IsDisposed = true;
            browser = null;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (browser != null || IsDisposed) return;
            browser = new Browser(this);
            SetValue(IsBrowserInitializedProperty, true);
            if (address != null) Navigate(address);
        }

        private void Navigate(string url)
        {
            var current = browser;
            if (current == null) return;
            address = url;
            current.IsLoading = true;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(current));
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(url));
            current.IsLoading = false;
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(current, url, 0));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(current));
        }

        /// <summary>
        /// The browser, its host, its main frame and its request context in one: there is no native
        /// window, no dev tools and no script engine behind them.
        /// </summary>
        private class Browser : IBrowser, IBrowserHost, IFrame, IRequestContext
        {
            private readonly ChromiumWebBrowser _control;

            public Browser(ChromiumWebBrowser control)
            {
                _control = control;
            }

            public bool IsLoading { get; set; }

            public IFrame MainFrame => this;
            public bool IsMain => true;

            public IRequestContext RequestContext => this;

            public IBrowserHost GetHost() => this;

            public void CloseBrowser(bool forceClose)
            {
            }

            public void Reload(bool ignoreCache = false) => _control.Navigate(_control.address);

            public IntPtr GetWindowHandle() => IntPtr.Zero;

            public void SendKeyEvent(int message, int wParam, int lParam)
            {
            }

            public void ShowDevTools(IWindowInfo windowInfo = null, int inspectElementAtX = 0, int inspectElementAtY = 0)
            {
            }

            public void CloseDevTools()
            {
            }

            public Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank")
            {
                return Task.FromResult(new JavascriptResponse { Success = false, Message = "No page is rendered: there is no script engine." });
            }

            public bool SetPreference(string name, object value, out string error)
            {
                error = null;
                return true;
            }
        }
    }
}
