/*
 * Hosts one CustomWebBrowserControl in a page that is meant to sit inside a TabItem, with an
 * address box above the browser. The constructor adds the browser to the grid and wires it up
 * through BindBrowser. Once the browser reports initialization, LoadUrl navigates to Url, and
 * raises SetUrlEvent first if no Url has been set yet. Title changes go to the parent tab's
 * header, and the URL of each frame load start is written into the address box through the
 * dispatcher. Dispose closes the browser for good.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using CefSharp;
using CefSharp.Wpf;

namespace JalleRen.Controls.CustomWebBrowser
{
    /// <summary>
    /// BrowserPage.xaml 的交互逻辑
    /// </summary>
    public partial class BrowserPage : UserControl
    {
        /// <summary>
        /// Windows message code for a translated character. PreviewTextInput uses it to forward
        /// each typed character to the CEF host.
        /// </summary>
        private const int WM_CHAR = 0x0102;

        public CustomWebBrowserControl WebBrowser;

        public event EventHandler SetUrlEvent;

        /// <summary>
        /// 网页Url
        /// </summary>
        public string Url { get; set; }

        public BrowserPage(CustomWebBrowserControl webBrowser)
        {
            InitializeComponent();

            Loaded += BrowserPage_Loaded;
            Unloaded += BrowserPage_Unloaded;

            // In the designer the constructor stops here and leaves WebBrowser null, but the
            // Loaded and Unloaded handlers above are still attached.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            WebBrowser = webBrowser;
            BindBrowser(WebBrowser);
            grid.Children.Add(WebBrowser);

            // 绑定网页标题
            WebBrowser.TitleChanged += (s, e) =>
            {
                TabItem item = Parent as TabItem;
                var title = (s as CustomWebBrowserControl).Title;
                item.Header = title;
            };
            WebBrowser.FrameLoadStart += (s, e) =>
            {
                // CefSharp raises load events off the WPF thread, so the text box is updated
                // through the dispatcher.
                Dispatcher.InvokeAsync(new Action(() =>
                {
                    txtUrl.Text = e.Url;
                }));
            };
        }

        /// <summary>
        /// Detaches the named handlers added in BrowserPage_Loaded, so taking the page out of the
        /// tree and putting it back does not add them a second time.
        /// </summary>
        private void BrowserPage_Unloaded(object sender, RoutedEventArgs e)
        {
            WebBrowser.TitleChanged -= Browser_TitleChanged;
            WebBrowser.FrameLoadStart -= Browser_FrameLoadStart;
            WebBrowser.KeyDown -= Browser_KeyDown;
        }

        private void BrowserPage_Loaded(object sender, RoutedEventArgs e)
        {
            WebBrowser.TitleChanged += Browser_TitleChanged;
            WebBrowser.FrameLoadStart += Browser_FrameLoadStart;
            WebBrowser.KeyDown += Browser_KeyDown;
        }

        private void Browser_KeyDown(object sender, KeyEventArgs e)
        {
            // Reads the live keyboard state instead of e.Key, so only left Ctrl with F10 toggles
            // the address box; right Ctrl does nothing.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.F10))
            {
                txtUrl.Visibility = txtUrl.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void Browser_TitleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TabItem item = Parent as TabItem;
            var title = (sender as CustomWebBrowserControl).Title;
            item.Header = title;
        }

        private void Browser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            Dispatcher.InvokeAsync(new Action(() =>
            {
                txtUrl.Text = e.Url;
            }));
        }

        private void txtUrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Goes through CustomWebBrowserControl.Load, so entering the address that is
                // already loaded reloads the page instead of navigating.
                WebBrowser.Load(txtUrl.Text.Trim());
            }
        }

        public void Dispose()
        {
            // Close clears the browser's handlers, closes the CEF browser and disposes the
            // control, so neither can be used afterwards.
            WebBrowser.Close();
        }

        public void Load(string url)
        {
            // Empty or whitespace input is ignored, and Url keeps its old value.
            if (string.IsNullOrWhiteSpace(url))
                return;

            Url = url;
            WebBrowser.Load(Url);
        }

        /// <summary>
        /// Makes sure SetUrlEvent fires at most once, on the first LoadUrl call.
        /// </summary>
        bool _firstLoad = true;
        public void LoadUrl()
        {
            if (_firstLoad)
            {
                _firstLoad = false;

                // A SetUrlEvent handler gets one chance to supply Url; if Url is still null
                // afterwards, nothing is loaded.
                if (Url == null)
                {
                    SetUrlEvent?.Invoke(this, null);
                }
                if (Url != null)
                {
                    // Dispatcher.Invoke blocks the caller until the load has been started on the
                    // page's UI thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        WebBrowser.Load(Url);
                    }));
                }
            }
            else
            {
                // After the first call, every call loads Url again; CustomWebBrowserControl.Load
                // turns a repeat of the current address into a reload.
                Dispatcher.Invoke(new Action(() =>
                {
                    WebBrowser.Load(Url);
                }));
            }
        }

        void BindBrowser(CustomWebBrowserControl browser)
        {
            // Every change of the initialization flag calls LoadUrl, but the plugin preference is
            // set only when the browser has become initialized.
            browser.IsBrowserInitializedChanged += (ss, ee) =>
            {
                LoadUrl();

                if (WebBrowser.IsBrowserInitialized)
                    Cef.UIThreadTaskFactory.StartNew(delegate
                    {
                        // Request-context preferences are set on the CEF UI thread through the
                        // task factory; the value 1 is written to the plugins content setting, and
                        // any error text is discarded.
                        string errorMessage;
                        var requestContext = WebBrowser.GetBrowser()?.GetHost().RequestContext;
                        requestContext.SetPreference("profile.default_content_setting_values.plugins", 1, out errorMessage);
                    });
            };

            browser.FrameLoadStart += (ss, ee) =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    (ss as CustomWebBrowserControl).Focus();
                }));
            };
            browser.FrameLoadEnd += (ss, ee) =>
            {
                FrameLoadEnd?.Invoke(this, ee);
            };

            browser.PreviewTextInput += (o, e) =>
            {
                // Each character of the input text is sent to the CEF host as its own WM_CHAR
                // message; marking the event handled keeps WPF from processing the same text
                // again.
                foreach (char c in e.Text)
                    browser.GetBrowser().GetHost().SendKeyEvent(WM_CHAR, (int)c, 0);
                e.Handled = true;
            };
        }

        #region events
        /// <summary>
        /// Raised for every frame load end, subframes included, because BindBrowser re-raises it
        /// without filtering and with this page as the sender.
        /// </summary>
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        #endregion
    }
}
