// Stand-in for CefSharp (CefSharp.Core / CefSharp.Wpf, not served): the global engine start-up,
// settings and cookie store. There is no Chromium engine behind it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        /// <summary>No CEF UI thread here: tasks run on the thread pool.</summary>
        public static TaskFactory UIThreadTaskFactory { get; } = new TaskFactory();

        private static readonly CookieManager GlobalCookieManager = new CookieManager();

        /// <summary>There is no engine to start: the settings are taken as they are.</summary>
        public static bool Initialize(CefSettingsBase settings) => true;

        public static void EnableHighDPISupport()
        {
        }

        public static ICookieManager GetGlobalCookieManager() => GlobalCookieManager;
    }

    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }

    public enum LogSeverity
    {
        Disable = 99
    }

    public abstract class CefSettingsBase
    {
        public string Locale { get; set; }
        public string AcceptLanguageList { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        public string CachePath { get; set; }
        public string LogFile { get; set; }
        public LogSeverity LogSeverity { get; set; }
        public bool WindowlessRenderingEnabled { get; set; }
    }

    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public interface ICookieManager
    {
        bool DeleteCookies(string url = null, string name = null);
        Task<List<Cookie>> VisitUrlCookiesAsync(string url, bool includeHttpOnly);
        Task<int> DeleteCookiesAsync(string url = null, string name = null);
    }

    /// <summary>
    /// The stand-in browser loads no pages, so no site ever sets a cookie: a visit finds none and
    /// a delete removes none.
    /// </summary>
    internal class CookieManager : ICookieManager
    {
        public bool DeleteCookies(string url = null, string name = null) => true;

        public Task<List<Cookie>> VisitUrlCookiesAsync(string url, bool includeHttpOnly) => Task.FromResult(new List<Cookie>());

        public Task<int> DeleteCookiesAsync(string url = null, string name = null) => Task.FromResult(0);
    }
}
