// Stand-in for CefSharp's browser interfaces, events, script binding and WebBrowserExtensions
// (CefSharp, not served). There is no Chromium engine behind them: no page is fetched or shown.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser
    {
        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        bool IsLoading { get; }
        IFrame MainFrame { get; }
        IBrowserHost GetHost();
        void CloseBrowser(bool forceClose);
        void Reload(bool ignoreCache = false);
    }

    public interface IBrowserHost
    {
        IRequestContext RequestContext { get; }
        IntPtr GetWindowHandle();
        void SendKeyEvent(int message, int wParam, int lParam);
        void ShowDevTools(IWindowInfo windowInfo = null, int inspectElementAtX = 0, int inspectElementAtY = 0);
        void CloseDevTools();
    }

    public interface IFrame
    {
        bool IsMain { get; }
        Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank");
    }

    public interface IRequestContext
    {
        bool SetPreference(string name, object value, out string error);
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public interface IWindowInfo
    {
    }

    /// <summary>There is no native window to open: a popup's parent and name are not kept.</summary>
    public class WindowInfo : IWindowInfo
    {
        public void SetAsPopup(IntPtr parentHandle, string windowName)
        {
        }
    }

    public class BindingOptions
    {
        /// <summary>
        /// Each call returns a new options object with nothing set, since these options have no
        /// members; in CefSharp, the DefaultBinder options carry its default binder.
        /// </summary>
        public static BindingOptions DefaultBinder => new BindingOptions();
    }

    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null);
    }

    /// <summary>Keeps the objects registered for page script, by name (a name is registered once).</summary>
    public class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        /// <summary>
        /// isAsync and options are ignored here; in CefSharp, isAsync chooses whether the bound
        /// object's methods return promises to page script, and options supply the binder and
        /// interceptors used for the object.
        /// </summary>
        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            _objects.Add(name, objectToBind);
        }
    }

    public enum CefErrorCode
    {
        Aborted = -3
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame, string url, int httpStatusCode)
        {
            Frame = frame;
            Url = url;
            HttpStatusCode = httpStatusCode;
        }

        public IFrame Frame { get; }
        public string Url { get; }
        public int HttpStatusCode { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(CefErrorCode errorCode)
        {
            ErrorCode = errorCode;
        }

        public CefErrorCode ErrorCode { get; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(IBrowser browser)
        {
            Browser = browser;
        }

        public IBrowser Browser { get; }
    }

    /// <summary>As in CefSharp, these are extensions, reached through GetBrowser().</summary>
    public static class WebBrowserExtensions
    {
        public static void Reload(this IWebBrowser browser)
        {
            InitializedBrowser(browser).Reload();
        }

        public static void ShowDevTools(this IWebBrowser browser, IWindowInfo windowInfo = null, int inspectElementAtX = 0, int inspectElementAtY = 0)
        {
            InitializedBrowser(browser).ShowDevTools(windowInfo, inspectElementAtX, inspectElementAtY);
        }

        public static void ShowDevTools(this IBrowser browser, IWindowInfo windowInfo = null, int inspectElementAtX = 0, int inspectElementAtY = 0)
        {
            browser.GetHost().ShowDevTools(windowInfo, inspectElementAtX, inspectElementAtY);
        }

        public static void CloseDevTools(this IWebBrowser browser)
        {
            InitializedBrowser(browser).GetHost().CloseDevTools();
        }

        private static IBrowser InitializedBrowser(IWebBrowser browser)
        {
            return browser.GetBrowser() ?? throw new InvalidOperationException("The browser has not been initialized yet.");
        }
    }
}
