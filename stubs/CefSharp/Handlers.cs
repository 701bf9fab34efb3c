// Stand-in for CefSharp's handler interfaces (CefSharp, not served). The stand-in browser shows no
// pages, so it opens no popups, menus or file dialogs: the handlers set on it are kept, never called.
using System.Collections.Generic;

namespace CefSharp
{
    public interface ILifeSpanHandler
    {
        bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser);
        void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser);
        void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser);
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
        bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);
        void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);
        bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public interface IDialogHandler
    {
        bool OnFileDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFileDialogMode mode, CefFileDialogFlags flags, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback);
    }

    /// <summary>The project only clears this handler; it implements none.</summary>
    public interface IDownloadHandler
    {
    }

    /// <summary>The project only clears this handler; it implements none.</summary>
    public interface IKeyboardHandler
    {
    }

    public interface IPopupFeatures
    {
    }

    public interface IBrowserSettings
    {
    }

    public interface IContextMenuParams
    {
    }

    public interface IRunContextMenuCallback
    {
    }

    /// <summary>
    /// Only Clear is declared here, while the CefSharp IMenuModel also has members to read, add and
    /// remove menu items.
    /// </summary>
    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IFileDialogCallback
    {
        void Continue(int selectedAcceptFilter, List<string> filePaths);
        void Cancel();
    }

    /// <summary>
    /// Declares no members, unlike the CefSharp enum, so a value of this type here can only be the
    /// default 0 or a cast number.
    /// </summary>
    public enum WindowOpenDisposition
    {
    }

    public enum CefMenuCommand
    {
    }

    public enum CefEventFlags
    {
    }

    public enum CefFileDialogMode
    {
        Open = 0,
        OpenMultiple = 1
    }

    public enum CefFileDialogFlags
    {
    }
}
