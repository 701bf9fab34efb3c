/*
 * Suppresses the browser's right-click menu. Before a menu is shown, every entry is removed from
 * the model. The other callbacks return false, so CEF keeps its default command handling and
 * display, and an empty model gives it nothing to show.
 */
using CefSharp;
using CefSharp.Wpf;

namespace JalleRen.Controls.CustomWebBrowser
{
    public class WebBrowserMenuHandler : IContextMenuHandler
    {
        void IContextMenuHandler.OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
        }

        bool IContextMenuHandler.OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            // False leaves any command to CEF's default handling; with no entries left, none
            // arrives from the menu.
            return false;
        }

        void IContextMenuHandler.OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
        }

        bool IContextMenuHandler.RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // False means no custom menu is run, so CEF falls back to showing the cleared model.
            return false;
        }
    }
}
