/*
 * Configures the IE-based WPF WebBrowser for this process. One method writes an emulation value
 * for this executable under the current user's registry; the other sets the underlying ActiveX
 * browser's Silent property through reflection.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows.Controls;
using Microsoft.Win32;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// WPF WebBrowser（IE 内核）的设置
    /// </summary>
    public static class WebBrowserExtensions
    {
        private const string BrowserEmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>
        /// 让本进程的 WebBrowser 以该 IE 版本（如 11）的模式显示页面
        /// </summary>
        public static void SetWebBrowserFeatures(int ieVersion)
        {
            var exeName = Process.GetCurrentProcess().ProcessName + ".exe";
            using (var key = Registry.CurrentUser.CreateSubKey(BrowserEmulationKey))
            {
                // The value is ieVersion times 1000 plus 1, so 11 gives 11001, stored as a DWORD
                // under the process's exe name.
                key?.SetValue(exeName, ieVersion * 1000 + 1, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// 静默：页面脚本出错时不弹出对话框
        /// </summary>
        public static void SetSilent(WebBrowser browser, bool silent)
        {
            // The ActiveX object sits in a private field, and if the field or its value is
            // missing, the null checks make this method do nothing.
            var axField = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            var axBrowser = axField?.GetValue(browser);
            axBrowser?.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, axBrowser, new object[] { silent });
        }
    }
}
