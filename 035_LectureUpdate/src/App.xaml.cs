/*
 * Bootstraps the update application. On startup it loads log4net configuration and hooks the
 * UI-dispatcher, unobserved-task and app-domain exception events so failures are logged. It then
 * continues normal startup only when ApplicationManager.CreateJalleRenUpdateMutex returns true,
 * and otherwise shuts down. Dispose releases that mutex, and ApplicationShutdown resets the
 * update-check state before exiting. UpdateInfo is a static slot shared with the windows, which
 * read its Code when a version is declined.
 */
using Lecture.Update.Core.Manager;
using log4net;
using log4net.Config;
using System;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Threading;

namespace Lecture.Update
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : IDisposable
    {
        /// <summary>
        /// 日志输出
        /// </summary>
        public static readonly ILog Log = LogManager.GetLogger("JalleRenUpdate");

        [HandleProcessCorruptedStateExceptions]
        protected override void OnStartup(StartupEventArgs e)
        {
            // Configuration is loaded before the first log call, so that call already goes to the
            // configured appenders.
            XmlConfigurator.Configure();
            Log.Debug("start up");
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            if (ApplicationManager.CreateJalleRenUpdateMutex()) //确保只运行一个实例；
            {

                base.OnStartup(e);
                return;
            }
            else
            {
                // base.OnStartup is skipped on this path, so Startup event handlers never run.
                Shutdown();
                return;
            }
        }

        public static App GetCurrentApp()
        {
            return Current as App;
        }
        public static Model.ClientVersion UpdateInfo { get; set; }


        public event ErrorLogoutHandler ErrorLogoutCompleted;

        public delegate void ErrorLogoutHandler();
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string consoleMessage = string.Empty;
            if (e.IsTerminating)
            {
                consoleMessage = "程序发生致命错误，将终止，请联系运营商！" + "\n";
            }
            // Only a real Exception is logged with its stack; any other thrown object contributes
            // just its ToString, and the null-conditional below covers a null ExceptionObject.
            if (e.ExceptionObject is Exception exp)
            {
                consoleMessage += exp.Message;
                Log.Error("App CurrentDomain Crashed:", exp);
            }
            else
            {

                consoleMessage += e.ExceptionObject?.ToString();
            }
            // Subscribers are notified before the summary line is logged.
            ErrorLogoutCompleted?.Invoke();
            Log.Error("App CurrentDomain Crashed:\r\n" + consoleMessage);
        }
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Log.Error("App TaskScheduler Crashed:\r\n" + e.Exception.Message, e.Exception);
            // Marking it observed stops the runtime from treating the faulted task's exception as
            // unobserved after it has been logged.
            e.SetObserved();
        }

        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Log.Error("App Crashed:\r\n" + e.Exception.Message, e.Exception);
            // Setting Handled keeps the dispatcher running, so an exception on the UI thread is
            // logged and the application carries on instead of exiting.
            e.Handled = true;
        }

        public void Dispose()
        {
            ApplicationManager.ReleaseJalleRenUpdateMutex();
        }
        public void ApplicationShutdown()
        {
            // BeginInvoke marshals onto the UI thread, so this can be called from any thread; the
            // update-check state is reset before Shutdown runs.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Core.Helpers.UpdateConfigHelper.ResetCheckUpdate();
                Current.Shutdown();
            }));
        }

    }
}
