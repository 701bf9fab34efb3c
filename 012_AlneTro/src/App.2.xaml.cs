using JalleRen.Check.CheckCore.TimingTrigger.Core;
using JalleRen.Check.Web;
using JalleRen.Core.Util;
using JalleRen.Controls.Resources;
using JalleRen.Core.Enums;
using JalleRen.Core.Helpers;
using JalleRen.Core.Models;
using JalleRen.IPC;
using JalleRen.IPC.EventArgs;
using JalleRen.Model;
using JalleRen.Repository.SQLite;
using JalleRen.Service;
using JalleRen.Service.Impl;
using JalleRen.Service.Manager;
using JalleRen.Service.Models;
using AlneTro.Core;
using AlneTro.Events;

using AlneTro.IPC;
using AlneTro.View;
using AlneTro.ViewModel;
using log4net;
using log4net.Config;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace AlneTro
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application, IDisposable
    {
        public static readonly ILog Log = LogManager.GetLogger("AlneTro");
        public bool isEmptyProgress = false;
        private bool useUpdateClient = false;
        public bool IsUpdate = true;

        #region 站点运行状态
        public enum AppLoginState
        {
            Logon,
            Anonymous
        }
        public AppLoginState LoginState { get; set; } = AppLoginState.Anonymous;
        #endregion

        #region 应用程序关闭事件
        public delegate void LogoutHandler();
        public delegate void ErrorLogoutHandler();


        public event LogoutHandler LogoutCompleted;
        public event ErrorLogoutHandler ErrorLogoutCompleted;
        #endregion
        public string[] StartupArgs { get; private set; }
        #region Life cycle
        [HandleProcessCorruptedStateExceptions]
        protected override void OnStartup(StartupEventArgs e)
        {
            Log.Debug("start up");
            StartupArgs = e.Args;

            var isNewIns = MutexUtil.CreateMutex(MutexName.AlneTro.ToString());
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            XmlConfigurator.Configure();



            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // 设置驱动数据库
            ApiStatisticsHelper.Inst.InvokeAction = SqliteApiStatistics.InvokeSaveApiLog();

            if (isNewIns)
            {
                base.OnStartup(e);
                Task.Run(() =>
                {
                    var channel = new PrepareChannel();
                    channel.Create();
                    Teaching2PrepareLessonChannel.MessageEvent += IPCEventResponsecs.PrepareLessonChannel_IPCEvent;
                });

                #region 删除临时目录cefsharp
                DeleteDir(System.IO.Path.GetTempPath() + "\\xkwcef3\\Cache");
                DeleteDir(System.IO.Path.GetTempPath() + "\\xkwcef3\\Local Storage");
                #endregion

                var settingscount = new CefSharp.Wpf.CefSettings();
                settingscount.Locale = "zh-CN";
                settingscount.AcceptLanguageList = "zh-CN";
                settingscount.CefCommandLineArgs.Add("touch-events", "enabled");
                settingscount.CefCommandLineArgs.Add("disable-gpu-compositing", "1");
                settingscount.CachePath = System.IO.Path.GetTempPath() + "\\xkwcef3" ;
                string sLogPathFile = System.IO.Path.GetTempPath() + "cefsharp-debug.log";
                settingscount.LogFile = sLogPathFile;
                settingscount.LogSeverity = CefSharp.LogSeverity.Disable;
                settingscount.WindowlessRenderingEnabled = true;
                settingscount.CefCommandLineArgs.Add("disable-web-security", "1");
                settingscount.CefCommandLineArgs.Add("--disable-pinch", "1");
                CefSharp.CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                CefSharp.Cef.Initialize(settingscount);
                CefSharp.Cef.EnableHighDPISupport();

                // 是否使用远程升级程序
                bool useUpdateClientRemote = false;
                if (bool.TryParse(ConfigurationManager.AppSettings["UseUpdateClient"], out useUpdateClientRemote))
                {
                    UseUpdateClient = useUpdateClientRemote;
                }
                else
                {
                    UseUpdateClient = false;
                }
                NginxService.Start(IsLecture);
            }
            else
            {
                isEmptyProgress = true;

                try
                {
                    Teaching2PrepareLessonChannelUtil.MessageAsync("Active", string.Empty)
                        .ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
                finally
                {
                    this.Shutdown();
                }
            }

            Fonts.AlibabaPuHuiTiFontStyle.SetGlobal();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var strDateInfo = string.Empty;

            if (e.IsTerminating)
            {
                strDateInfo = "程序发生致命错误，将终止，请联系运营商！" + "\n";
            }

            if (e.ExceptionObject is Exception)
            {
                Exception eObj = (Exception)e.ExceptionObject;
                strDateInfo += eObj.Message;
                Log.Error("App CurrentDomain Crashed:", eObj);
            }
            else
            {
                strDateInfo += e.ExceptionObject?.ToString();
            }

            ErrorLogoutCompleted?.Invoke();

            Log.Error("App CurrentDomain Crashed:\r\n" + strDateInfo);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Log.Error("App TaskScheduler Crashed:\r\n" + e.Exception.Message, e.Exception);
            e.SetObserved();
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Log.Error("App Crashed:\r\n" + e.Exception.Message, e.Exception);
            e.Handled = true;
        }

        public void Dispose()
        {
            MutexUtil.ReleaseMutex(MutexName.AlneTro.ToString());
        }
        private void DeleteDir(string file)
        {

            try
            {
                if (Directory.Exists(file))
                {
                    DirectoryInfo info = new DirectoryInfo(file);
                    info.Attributes = FileAttributes.Normal & FileAttributes.Directory;
                    File.SetAttributes(file, FileAttributes.Normal);

                    string[] fileList = Directory.GetFileSystemEntries(file);
                    foreach (string f in fileList)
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
            catch (Exception ex) // 异常处理
            {
                Log.Info("DeleteDir", ex);
                Console.WriteLine(ex.Message.ToString());// 异常信息
            }
        }
        protected override void OnExit(ExitEventArgs e)
        {
            string openString = isEmptyProgress ? "空启动" : "正常启动";

            if (!isEmptyProgress)
            {
                NginxService.Stop();
            }
            ShutdownRepairTool();
            base.OnExit(e);

            Log.Info("===================" + openString + "---Launcher Quit Now ========================");
        }

        private void ShutdownRepairTool()
        {
            ProcessUtil.KillApplication("JalleRen.RepairTool");
        }


        /// <summary>
        /// 用户是否登录
        /// </summary>
        public bool IsLogon
        {
            get
            {
                return this.LoginState == AppLoginState.Logon;
            }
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
        #endregion
        /// <summary>
        /// 获取当前应用程序对象
        /// </summary>
        public static App GetCurrentApp()
        {
            return (App)Application.Current;
        }

        /// <summary>
        /// 是否为听课学生客户端
        /// </summary>
        public static bool IsLecture
        {
            get => GetCurrentApp().StartupArgs != null && GetCurrentApp().StartupArgs.Contains("-lecture");
        }


        /// <summary>
        /// 登录系统
        /// </summary>
        public void Login()
        {
            this.LoginState = AppLoginState.Logon;
        }

        /// <summary>
        /// 登出系统
        /// </summary>
        public void Logout()
        {
            if (this.LoginState == AppLoginState.Anonymous)
            {
                return;
            }
            else
            {
                this.LoginState = AppLoginState.Anonymous;
                LogoutCompleted?.Invoke();

                var user = Core.Account.Inst;
                if (null == user)
                {
                    // 用户没有登录
                }
                else
                {
                    // 账户会话过期登出
                    user.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                }
                Core.Account.Inst?.UserSignOut();
            }
        }

        public void ApplicationShutdown()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var user = Core.Account.Inst;

                if (null == user)
                {
                    // 用户没有登录
                }
                else
                {
                    // 账户会话过期登出
                    user.LogoutAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                }
                ProcessUtil.KillApplication("JalleRenServer");
                Application.Current.Shutdown();
                return;
            }
            ));
        }
    }

}
