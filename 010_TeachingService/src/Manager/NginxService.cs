/*
 * Starts, stops and checks a bundled nginx.exe kept under the local data "httpd" folder. `Start`
 * first probes the web port. If a process named nginx answers, it just marks nginx as running; if
 * another process owns the port, it gives up. Otherwise it rewrites conf\nginx.conf from the
 * settings template, launches nginx with that file, and polls every 10 seconds for up to 3
 * minutes. Every outcome is written to the shared `NginxStartupInfo`, whose changes this class
 * logs. All state is static, including a single `Timer` field and its start time.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Timers;
using Teaching.Common.Extensions;
using Teaching.Core.Configuration;
using Teaching.Core.Helpers;
using Teaching.Core.Util;
using Teaching.Repository.File;
using Teaching.Service.Properties;

namespace Teaching.Service.Manager
{
    /// <summary>
    /// Nginx服务
    /// </summary>
    public class NginxService
    {
        private const string Name = "nginx.exe";

        private const string ProcessName = "nginx";

        /// <summary>
        /// Computed once from `BaseDirectory` when the type initializes, and shared by start and
        /// stop.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(BaseDirectory, @"conf\nginx.conf");

        private static Timer Timer;

        private static DateTime MonitorStartTime;

        /// <summary>
        /// With the 10-second interval this allows about 18 checks.
        /// </summary>
        private static TimeSpan MonitorDuration = TimeSpan.FromMinutes(3);

        #region 基础配置

        /// <summary>
        /// The folder is created on demand, so it exists before nginx writes its error, pid and
        /// access files into it.
        /// </summary>
        private static string LogsDirectory
        {
            get
            {
                string path = Path.Combine(BaseDirectory, "logs");
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        private static string BaseDirectory
        {
            get { return Path.Combine(JalleRenPath.EclassLocalDataDirectory, "httpd"); }
        }

        /// <summary>
        /// 网页访问端口
        /// </summary>
        public static int Port { get; } = NginxUtil.WebPort;

        public static string FullPath => Path.Combine(BaseDirectory, Name);

        #endregion

        /// <summary>
        /// Nginx启动信息
        /// </summary>
        public static NginxStartupInfo NginxStartupInfo { get; } = new NginxStartupInfo();

        /// <summary>
        /// Subscribing here means every later `IsRunning` or `Type` change is logged.
        /// </summary>
        static NginxService()
        {
            NginxStartupInfo.PropertyChanged += NginxStartupInfo_PropertyChanged;
        }

        #region 启动 & 关闭 nginx

        /// <summary>
        /// 启动Nginx服务
        /// </summary>
        /// <param name="isLecture"></param>
        /// <returns></returns>
        public static bool Start(bool isLecture)
        {
            if (CheckIsStartSuccess(out NginxStartFailedType type, Port))
            {
                //测试状态
                NginxStartupInfo.IsRunning = true;
                return true;
            }

            // A `None` or `CommunicationFailure` result falls through to a fresh launch; only a
            // foreign process on the port stops it.
            if (type == NginxStartFailedType.PortUsedByAnotherProcess)
            {
                NginxStartupInfo.IsRunning = false;
                NginxStartupInfo.Type = NginxStartFailedType.PortUsedByAnotherProcess;
                return false;
            }

            // Checked here so a missing folder returns false with a reason, instead of reaching
            // the throwing check in the private `Start`.
            if (!Directory.Exists(BaseDirectory))
            {
                Log.Error("NginxService.Start(), nginx根目录（" + BaseDirectory + "）不存在");
                NginxStartupInfo.IsRunning = false;
                NginxStartupInfo.Type = NginxStartFailedType.BaseDirectoryNotExists;
                return false;
            }

            // `isLecture` selects which local web page folder is written into the config.
            string webPageDirectory = JalleRenPath.GetLocalWebPageDirectory(isLecture);

            //启动
            bool result = Start(BaseDirectory, webPageDirectory);

            //监控状态（3分钟）
            MonitorStatus();
            // Monitoring starts even when the launch returned false. `result` reflects only the
            // process launch, not whether nginx answers.
            return result;
        }


        /// <summary>
        /// 关闭Nginx服务
        /// </summary>
        public static void Stop()
        {
            // Stop signals the instance started with the same config file.
            string args = " -c \"" + ConfigPath + "\" -s stop";

            ProcessUtil.RunPorcess(BaseDirectory, Name, args);
        }

        /// <summary>
        /// Unlike the private overload, this publishes the result to `NginxStartupInfo`.
        /// </summary>
        public static bool CheckIsStartSuccess(int port)
        {
            bool result = CheckIsStartSuccess(out NginxStartFailedType type, port);
            NginxStartupInfo.IsRunning = result;
            NginxStartupInfo.Type = type;
            return result;
        }

        /// <summary>
        /// 检测启动状态
        /// </summary>
        /// <param name="port">当使用缓存端口时，需要传 port</param>
        /// <returns></returns>
        private static bool CheckIsStartSuccess(out NginxStartFailedType type, int port)
        {
            // A pid of 0 means nothing holds the port: the result is false with type `None`, so
            // `Start` launches. A null pid skips the process-name check and goes straight to the
            // HTTP probe.
            int? pid = PortUtil.GetProcessId(port);
            Log.Info($"端口号：{port}，获取到的进程编号：{pid}");

            if (pid == 0)
            {
                type = NginxStartFailedType.None;
                return false;
            }

            if (pid.HasValue && Process.GetProcessById(pid.Value).ProcessName != ProcessName)
            {
                type = NginxStartFailedType.PortUsedByAnotherProcess;
                return false;
            }

            try
            {
                // Any non-empty response body counts as running. An empty body gives
                // `CommunicationFailure`, and an exception gives `None` with false.
                string content = new RestSharpUtil("http://127.0.0.1:" + port, true).Get().Content;
                bool result = !string.IsNullOrEmpty(content);
                type = result ? NginxStartFailedType.None : NginxStartFailedType.CommunicationFailure;
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                type = NginxStartFailedType.None;
                return false;
            }
        }
        #endregion section

        /// <summary>
        /// 启动
        /// </summary>
        /// <param name="directory">根目录</param>
        /// <param name="webPageDirectory">网页目录</param>
        /// <returns></returns>
        private static bool Start(string directory, string webPageDirectory)
        {
            // This overload throws on a missing directory rather than returning false.
            if (!Directory.Exists(directory))
                throw new ArgumentException(directory + " 目录不存在");

            #region 修改配置

            OverrideNginxConfig(ConfigPath, LogsDirectory, webPageDirectory);

            #endregion
            string args = " -c \"" + ConfigPath + "\"";

            // The return value is `ProcessUtil`'s launch result, not a health check.
            return ProcessUtil.RunPorcess(directory, Name, args);
        }

        /// <summary>
        /// 重写Nginx 配置
        /// </summary>
        /// <param name="configPath"></param>
        /// <returns></returns>
        private static void OverrideNginxConfig(string configPath,
                                                     string logsDirectory,
                                                     string webPageDirectory)
        {
            // A DOC_DIR setting that is empty or whitespace becomes "", which is what lands in the
            // template's `{DocDir}` slot.
            string docDir = "";
            string docDirConfig = JalleRenConfiguration.JalleRenServer.GetStringValue("DOC_DIR");
            if (!string.IsNullOrWhiteSpace(docDirConfig))
            {
                docDir = docDirConfig;
            }
            var text = GetNginxConfigString(logsDirectory, webPageDirectory, docDir, NginxUtil.CachePort.ToString(), NginxUtil.WebPort.ToString());
            // The whole config file is overwritten on each start.
            File.WriteAllText(configPath, text);
        }

        /// <summary>
        /// 监控Nginx启动的状态（3分钟）
        /// </summary>
        private static void MonitorStatus()
        {
            // Each call creates a new `Timer` and replaces the static reference; an earlier timer
            // is not stopped here.
            Timer = new Timer();
            Timer.Elapsed += Timer_Elapsed;
            Timer.Interval = 10 * 1000;
            Timer.Start();

            MonitorStartTime = DateTime.Now;
        }

        /// <summary>
        /// Runs on a timer thread, so `NginxStartupInfo` is updated and logged from there.
        /// </summary>
        private static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool success = CheckIsStartSuccess(out NginxStartFailedType type, Port);
            NginxStartupInfo.IsRunning = success;
            NginxStartupInfo.Type = type;

            // Polling stops on the first success or once 3 minutes have passed. For example, with
            // no success the check at about 180 seconds is the last.
            if (success || DateTime.Now - MonitorStartTime >= MonitorDuration)
            {
                Timer.Stop();
                Timer.Close();
                Timer.Dispose();
            }
        }

        /// <summary>
        /// The `IsRunning` setter resets `Type` to `None`, so one `IsRunning` change can log two
        /// lines.
        /// </summary>
        private static void NginxStartupInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var info = sender as NginxStartupInfo;
            switch (e.PropertyName)
            {
                case nameof(info.IsRunning):
                    Log.Info($"nginx 启动成功：{info.IsRunning}");
                    break;
                case nameof(info.Type):
                    Log.Info($"nginx 启动失败类型：{info.Type.GetDescription()}");
                    break;
            }
        }


        #region 辅助方法

        private static string GetNginxConfigString(string logsDirectory, string webPageDirectory, string docDirectory, string cachePort, string webPort)
        {
            int count = Environment.ProcessorCount;
            // Worker count by core count: 8 cores gives 4, 4 or 5 cores give 2, and 1 to 3 cores
            // give 1.
            int workers = count >= 6 ? 4 : (count >= 4 ? 2 : 1);

            // Each placeholder is replaced in the template string from the application settings;
            // any placeholder not listed here stays as it is.
            return Settings.Default.Template_Nginx_Config
                        .Replace("{LogsDirectory}", logsDirectory)
                        .Replace("{WebPageDirectory}", webPageDirectory)
                        .Replace("{CachePort}", cachePort)
                        .Replace("{DocDir}", docDirectory)
                        .Replace("{WebPort}", webPort)
                        .Replace("{WorkersCount}", workers.ToString());
        }

        #endregion
    }
}
