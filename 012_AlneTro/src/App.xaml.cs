/*
 * Runs the WPF application for a single instance guarded by a named mutex. Startup wires global
 * exception logging, log4net and the working directory, then branches on the mutex result. The
 * first copy opens the lesson-preparation IPC channel, clears old CEF cache folders, initializes
 * CefSharp, reads the UseUpdateClient setting, starts Nginx and applies the global font. A later
 * copy sends "Active" to the running one and shuts down. Login state lives in LoginState, and
 * OnExit cleans up according to which copy is exiting.
 */
namespace AlneTro;

using CefSharp;
using CefSharp.Wpf;
using JalleRen.Check;
using JalleRen.Controls.Resources;
using JalleRen.Core.Managers;
using JalleRen.Repository.SQLite;
using JalleRen.Service.Manager;
using JalleRen.IPC;
using JalleRen.Core.Helpers;
using JalleRen.Core.Util;
using AlneTro.Core;
using AlneTro.IPC;
using log4net;
using log4net.Config;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System;


/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application, IDisposable
{
    public delegate void LogoutHandler();
    public delegate void ErrorLogoutHandler();

    public event LogoutHandler LogoutCompleted;
    public event ErrorLogoutHandler ErrorLogoutCompleted;

    public static readonly ILog Log = LogManager.GetLogger("AlneTro");

    public enum AppLoginState
    {
        Logon,
        Anonymous
    }

    public string[] StartupArgs { get; private set; }
    public bool isEmptyProgress = false;
    private bool useUpdateClient = false;

    [HandleProcessCorruptedStateExceptions]
    protected override void OnStartup(StartupEventArgs e)
    {
        Log.Debug("start up");
        StartupArgs = e.Args;
        // The result picks the path below: true runs the full startup, false treats this process
        // as a further copy that only messages the running one and exits.
        bool isExist = MutexUtil.CreateMutex(MutexName.MIVEVO_AlneTro.ToString());

        // The handlers are attached before the remaining setup, so failures in the later startup
        // steps are logged too.
        DispatcherUnhandledException += App_DispatcherUnhandledException;
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

        XmlConfigurator.Configure();

        // 修改当前目录，比如clksvr和clkupd服务中，就需要将起源目录改为软件的主目录，
        // 否则，登录时会报无法定位服务无法注册等信息。
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        // 设置驱动数据库
        ApiStatisticsHelper.Inst.InvokeAction = SqliteApiStatistics.InvokeSaveApiLog();

        if (isExist)
        {
            base.OnStartup(e);
            // 环境自检，结果写入日志
            CheckerFactory.CreateAlneTroChecker().CheckAsync();
            // Channel creation runs on a thread-pool thread so startup is not blocked, and the
            // message handler is attached only after Create returns.
            Task.Run(() =>
            {
                new PrepareChannel().Create();
                Teaching2PrepareLessonChannel.MessageEvent += IPCEventResponsecs.PrepareLessonChannel_IPCEvent;
            });
            //先删除备课CEF缓存目录， 防止打开备课后反复报错问题
            DeleteDir(Path.GetTempPath() + @"\xkwcef3\Cache");
            // These deletions come before Cef.Initialize below, which uses the same xkwcef3 folder
            // as its CachePath.
            DeleteDir(Path.GetTempPath() + @"\xkwcef3\Local Storage");
        }
        else
        {
            // OnExit reads this flag to skip stopping Nginx and releasing the mutex for this copy.
            isEmptyProgress = true;
            // The async message is waited on synchronously; any failure is logged, and Shutdown
            // still runs in the finally block.
            try
            {
                //使目前已存在应用程序恢复焦点
                Teaching2PrepareLessonChannelUtil.MessageAsync("Active", string.Empty).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (Exception ae)
            {
                Log.Error(ae);

            }
            finally
            {
                Shutdown();
            }
            // Returning here skips CEF initialization, the config read and the Nginx start for
            // this copy.
            return;
        }

        // CEF 初始化配置
        CefSettings setting = new CefSettings();
        setting.Locale = "zh-CN";
        setting.AcceptLanguageList = "zh-CN";
        setting.CefCommandLineArgs.Add("touch-events", "enabled");
        setting.CefCommandLineArgs.Add("disable-gpu-compositing", "1"); //禁用GPU功能,可以在回放申请演讲时候优先使用复制cpu执行
        setting.CachePath = Path.GetTempPath() + @"\xkwcef3";
        var logPath = Path.GetTempPath() + @"cefsharp-debug.log";
        setting.LogFile = logPath;
        // Logging is disabled, so the LogFile path above is set but not written to.
        setting.LogSeverity = LogSeverity.Disable;
        setting.WindowlessRenderingEnabled = true;
        //允许跨域,解决cef页面调用api接口报错问题
        setting.CefCommandLineArgs.Add("disable-web-security", "1");
        setting.CefCommandLineArgs.Add("--disable-pinch", "1");

        // Enables the older JavaScript binding API for pages loaded in the CEF browsers.
        CefSharpSettings.LegacyJavascriptBindingEnabled = true;
        // End CEF
        Cef.Initialize(setting);
        //解决备课播放器 和备课页面 cef视频无法正常显示问题
        Cef.EnableHighDPISupport();

        // 是否使用远程升级程序
        bool useUpdateClientRemote = false;
        // A missing or unparseable setting falls back to false, so "True" gives true but "yes" or
        // an absent key gives false.
        if (bool.TryParse(ConfigurationManager.AppSettings["UseUpdateClient"], out useUpdateClientRemote))
        {
            UseUpdateClient = useUpdateClientRemote;
        }
        else
        {
            UseUpdateClient = false;
        }
        // Nginx starts in lecture mode only when the startup arguments contain "-lecture".
        NginxService.Start(IsLecture);

        Fonts.AlibabaPuHuiTiFontStyle.SetGlobal();
    }

    public bool IsLogon
    {
        get { return LoginState == AppLoginState.Logon; }
    }

    #region 远程升级程序
    public bool UseUpdateClient
    {
        get
        {
            return this.useUpdateClient;
        }
        set
        {
            this.useUpdateClient = value;
        }
    }
    #endregion

    /// <summary>
    /// 获取APP对象程序简洁写法
    /// </summary>
    /// <returns></returns>
    public static App GetCurrentApp()
    {
        return (App)Application.Current;
    }
    /// <summary>
    /// Contains compares whole array elements, so "-lecture" must be its own argument and
    /// "-lectures" does not match. It also casts Application.Current, so it needs the running App.
    /// </summary>
    public static bool IsLecture => GetCurrentApp().StartupArgs != null
                       && GetCurrentApp().StartupArgs.Contains("-lecture");

    public AppLoginState LoginState { get; set; } = AppLoginState.Anonymous;
    public bool IsUpdate = true;

    public void Login()
    {
        LoginState = AppLoginState.Logon;
    }

    public void Logout()
    {
        // Logout does nothing while already Anonymous, so LogoutCompleted fires at most once per
        // login. The event is raised before the account logout, which then blocks the calling
        // thread until LogoutAsync finishes.
        if (LoginState != AppLoginState.Anonymous)
        {
            LoginState = AppLoginState.Anonymous;

            LogoutCompleted?.Invoke();
            Account.Inst?.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            Account.Inst?.UserSignOut();
        }
    }

    /// <summary>
    /// 应用程序关闭
    /// </summary>
    public void ApplicationShutdown()
    {
        // The work is queued on the dispatcher, so this can be called from any thread. The logout
        // finishes before the teaching process is killed and the app shuts down.
        this.Dispatcher.BeginInvoke((Action)(() =>
        {
            Account.Inst?.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult(); //确保logout日志的打印
            ProcessUtil.KillApplication(Constant.TeachingProcessName);
            Application.Current.Shutdown();
        }));
    }

    /// <summary>
    /// 程序启动的时候，捕获应用程序域内未处理的异常（程序域可以暂时理解为应用程序自己的沙箱,比如我们的提供给透过多窗口加载的dll）
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        string excepstring = string.Empty;
        // A terminating exception gets a fatal-error prefix, and the message text is appended
        // after it. ErrorLogoutCompleted is raised in every case.
        if (e.IsTerminating)
        {
            excepstring = "程序发生致命错误，将终止，请联系运营商！\n";
        }
        if (e.ExceptionObject is Exception ex)
        {
            excepstring += ex.Message;
            Log.Error("App CurrentDomain Crashed:", ex);
        }
        else
        {
            excepstring += e.ExceptionObject?.ToString();
        }
        //弹出错误界面
        ErrorLogoutCompleted?.Invoke();
        Log.Error("App CurrentDomain Crashed:\r\n" + excepstring);
    }

    private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        Log.Error("App TaskScheduler Crashed:\r\n" + e.Exception.Message, e.Exception);
        // Marking the exception observed stops the runtime from escalating it after it is logged.
        e.SetObserved();
    }

    private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        Log.Error("App Crashed:\r\n" + e.Exception.Message, e.Exception);
        // Setting Handled keeps the application running after an exception on the UI thread.
        e.Handled = true;
    }

    public void Dispose()
    {
        // Dispose is only called from OnExit when this process is the first copy.
        MutexUtil.ReleaseMutex(MutexName.MIVEVO_AlneTro.ToString());
    }

    #region 静态方法

    /// <summary>
    /// 删除文件夹
    /// </summary>
    /// <param name="file">文件夹全路径</param>
    private void DeleteDir(string file)
    {
        try
        {
            //去除文件夹和子文件的只读属性
            //去除文件夹的只读属性
            if (Directory.Exists(file))
            {
                DirectoryInfo fileInfo = new DirectoryInfo(file);
                fileInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;
                //去除文件的只读属性
                File.SetAttributes(file, System.IO.FileAttributes.Normal);

                // Files are deleted directly, subfolders recurse into DeleteDir, and the emptied
                // folder is removed last. An exception is caught and logged at the level where it
                // occurs, so the remaining entries at that level are not processed.
                foreach (string f in Directory.GetFileSystemEntries(file))
                {
                    if (File.Exists(f))
                    {
                        //如果有子文件删除文件
                        File.Delete(f);
                        Log.Info("删除文件：" + f);
                    }
                    else
                    {
                        //循环递归删除子文件夹
                        DeleteDir(f);
                    }
                }

                //删除空文件夹
                Directory.Delete(file);
                Console.WriteLine(file);
                Log.Info("删除文件：" + file);
            }
        }
        catch (Exception ex)
        {
            Log.Info("DeleteDir", ex);
            Console.WriteLine(ex.Message.ToString());
        }
    }
    #endregion

    /// <summary>
    /// 程序关闭的时候调用
    /// </summary>
    /// <param name="e"></param>
    protected override void OnExit(ExitEventArgs e)
    {
        // 停止备课Nginx
        if (!isEmptyProgress)
            NginxService.Stop();
        // Both steps are skipped for a further copy, which never started Nginx.
        if (!isEmptyProgress)
            Dispose();
        // The repair tool is killed whichever copy is exiting.
        ShutdownRepairTool();
        base.OnExit(e);
        Log.Info("===================Launcher Quit Now========================");
    }

    private void ShutdownRepairTool()
    {
        ProcessUtil.KillApplication("JalleRen.RepairTool");
    }
}
