/*
 * Hosts a CefSharp browser and gives page script an ITSJS object registered under the name
 * "ITSJS", through which the page raises events to the host. It also opens developer tools on
 * Ctrl+F12 and shuts down and disposes the browser in Close. Load handles a browser that is not
 * yet initialized and reloads the page instead of navigating when the URL is unchanged.
 * IsShowDefaultLoading and LoadingType default to true and Loading_1.
 */
using CefSharp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalleRenControlLibrary.Widgets.WebViews
{
    /// <summary>
    /// CustomWebBrowserUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CustomWebBrowserUserControl : UserControl
    {
        public static DependencyProperty IsShowDefaultLoadingProperty =
            DependencyProperty.Register("IsShowDefaultLoading", typeof(bool), typeof(CustomWebBrowserUserControl), new PropertyMetadata(true));
        public bool IsShowDefaultLoading
        {
            get { return (bool)GetValue(IsShowDefaultLoadingProperty); }
            set { SetValue(IsShowDefaultLoadingProperty, value); }
        }

        public static DependencyProperty LoadingTypeProperty =
            DependencyProperty.Register("LoadingType", typeof(CustomWebBrowserLoadingType), typeof(CustomWebBrowserUserControl), new PropertyMetadata(CustomWebBrowserLoadingType.Loading_1));
        public CustomWebBrowserLoadingType LoadingType
        {
            get { return (CustomWebBrowserLoadingType)GetValue(LoadingTypeProperty); }
            set { SetValue(LoadingTypeProperty, value); }
        }

        // 与WebBrowser JAVAScript通讯的对象
        public ITSJS ITSJS { get; private set; }

        public CustomWebBrowserUserControl()
        {
            InitializeComponent();
            ITSJS = new ITSJS();
            // Registered in the constructor, before any navigation, so pages can find the object;
            // false selects CefSharp's synchronous binding.
            WebBrowser.JavascriptObjectRepository.Register("ITSJS", ITSJS, false, BindingOptions.DefaultBinder);
        }

        private void CustomWebBrowser_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Both keys are checked as held on any key-down, so pressing them in either order
            // opens the tools.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.F12))
            {
                WindowInfo windowInfo = new WindowInfo();
                var handle = WebBrowser.GetBrowser().GetHost().GetWindowHandle();
                // The developer tools open as a popup tied to the browser's own window handle.
                windowInfo.SetAsPopup(handle, "devTools");
                WebBrowser.GetBrowser().GetHost().ShowDevTools(windowInfo);
            }
        }

        public void Close()
        {
            // Before the browser is created GetBrowser is null and nothing is closed or disposed.
            if (WebBrowser.GetBrowser() != null)
            {
                WebBrowser.GetBrowser().GetHost().CloseDevTools();
                WebBrowser.GetBrowser().CloseBrowser(true);
                WebBrowser.Dispose();
            }
        }

        public void Load(string url)
        {
            if (!WebBrowser.IsBrowserInitialized)
            {
                // Before initialization only Address is set; the browser navigates to it once
                // created.
                WebBrowser.Address = url;
                return;
            }
            if (WebBrowser.Address == url)
            {
                // The same URL is reloaded without bypassing the cache instead of being navigated
                // again.
                WebBrowser?.GetBrowser()?.Reload(false);
                return;
            }
            // Address is updated as well, so the same-URL check stays accurate on the next call.
            WebBrowser.Address = url;
            WebBrowser.Load(url);
        }
    }
}
