using CefSharp;
using CefSharp.Wpf;

namespace JalleRen.Controls.CustomWebBrowser
{
    /// <summary>
    /// ILifeSpanHandler implementation
    /// Required for opening Popups (or link targets)
    /// </summary>
    /// <remarks>
    /// It's important NOT to use the ILifeSpanHandler for managing the
    /// underlying native browser (it should only be used for context menu
    /// or link targets/popups). The ILifeSpanHandler methods could
    /// be executed on the CEF UI Thread, so you should marshal to your
    /// own thread if performing any non-trivial operations.
    /// </remarks>
    /// 
    public class OpenPageSelf : ILifeSpanHandler
    {
        /// <summary>
        /// Returning false lets CEF close the browser the default way.
        /// </summary>
        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            //Don't throw any unhandled exceptions as this would crash CEF!
            return false;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Loads a popup or target="_blank" URL into the same browser instead of opening a new
        /// window. Returning true cancels the popup, and newBrowser must be null.
        /// </summary>
        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            //Example of how to set main window URL in the event a tag with target="_blank" is clicked
            newBrowser = null;
            // Assumes the WPF ChromiumWebBrowser; any other IWebBrowser makes this cast throw.
            var control = (ChromiumWebBrowser)browserControl;

            control.Load(targetUrl);

            return true;
        }
    }
}
