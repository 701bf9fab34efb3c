/*
 * Runs a local nginx web server from the httpd folder under the local data directory and tracks
 * its health in the shared NginxStartupInfo. Start first probes the web port. A responding nginx
 * counts as already running, and a port held by another process aborts; otherwise the config file
 * is regenerated from the settings template and nginx.exe is launched. After a launch, a timer
 * rechecks the port every 10 seconds until nginx answers or 3 minutes pass, so the info object may
 * turn to running well after Start returns.
 */
using JalleRen.Repository.File;
using JalleRen.Core.Util;
using JalleRen.Core.Helpers;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Timers;
using JalleRen.Core.Extensions;
using JalleRen.Core.Configuration;
using JalleRen.Service.Properties;
using JalleRen.Core.Exceptions;

namespace JalleRen.Service.Manager
{
    public class NginxService
    {
        #region Fields

        const string Name = "nginx.exe";
        const string ProcessName = "nginx";
        /// <summary>
        /// Fixed at type initialization to conf\nginx.conf inside the httpd folder; Start writes
        /// this file and Stop points nginx at it.
        /// </summary>
        static readonly string ConfigPath;
        /// <summary>
        /// Recreated on each launch by MonitorStatus and stopped and disposed by Timer_Elapsed.
        /// </summary>
        static Timer Timer;
        static DateTime MonitorStartTime;
        static TimeSpan MonitorDuration;

        #endregion

        #region Ctor

        static NginxService()
        {
            ConfigPath = Path.Combine(BaseDirectory, @"conf\nginx.conf");
            MonitorDuration = TimeSpan.FromMinutes(3);
            // Port is read once from NginxUtil.WebPort, so Start and the timer never see later
            // changes to that value.
            Port = NginxUtil.WebPort;
            NginxStartupInfo = new NginxStartupInfo();
            // Subscribed here so that every IsRunning or Type change gets logged.
            NginxStartupInfo.PropertyChanged += NginxStartupInfo_PropertyChanged;
        }
        #endregion


        #region Properties

        static string LogsDirectory
        {
            get
            {
                // Creating the folder on read makes sure the error and access log paths written
                // into the generated config exist.
                var directory = Path.Combine(BaseDirectory, "logs");
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                return directory;
            }
        }

        static string BaseDirectory => Path.Combine(JalleRenPath.EclassLocalDataDirectory, "httpd");
        /// <summary>
        /// web端口
        /// </summary>
        public static int Port { get; }
        public static string FullPath => Path.Combine(BaseDirectory, Name);
        /// <summary>
        /// nginx 启动信息
        /// </summary>
        public static NginxStartupInfo NginxStartupInfo { get; }

        #endregion

        #region method

        public static bool Start(bool isLecture)
        {
            // An nginx that already answers on the port is reported as running and left untouched;
            // the config is not rewritten.
            if (CheckIsStartSuccess(out NginxStartFailedType type, Port))
            {
                NginxStartupInfo.IsRunning = true;
                return true;
            }
            else
            {
                // The other failure types, None and CommunicationFailure, fall through to a fresh
                // launch.
                if (type == NginxStartFailedType.PortUsedByAnotherProcess)//端口被占用的情况直接返回
                {
                    NginxStartupInfo.IsRunning = false;
                    NginxStartupInfo.Type = NginxStartFailedType.PortUsedByAnotherProcess;
                    return false;
                }
            }

            if (!Directory.Exists(BaseDirectory))
            {
                Log.Error($"NginxService.Start(), nginx根目录（{BaseDirectory}）不存在");
                NginxStartupInfo.IsRunning = false;
                NginxStartupInfo.Type = NginxStartFailedType.BaseDirectoryNotExists;
                return false;
            }
            var webPageDirectory = JalleRenPath.GetLocalWebPageDirectory(isLecture);
            var success = Start(BaseDirectory, webPageDirectory);
            // Monitoring starts whether or not the launch reported success, so the info object
            // follows actual port checks.
            MonitorStatus();
            return success;
        }

        public static void Stop()
        {
            var parameters = $" -c \"{ConfigPath}\" -s stop";
            // Sends the stop signal to the instance started with the same config; NginxStartupInfo
            // and the timer are not changed here.
            ProcessUtil.RunPorcess(BaseDirectory, Name, parameters);
        }

        public static bool CheckIsStartSuccess(int port)
        {
            var isSuccess = CheckIsStartSuccess(out NginxStartFailedType type, port);
            NginxStartupInfo.IsRunning = isSuccess;
            NginxStartupInfo.Type = type;
            return isSuccess;
        }

        private static bool CheckIsStartSuccess(out NginxStartFailedType type, int port)
        {
            var processId = PortUtil.GetProcessId(port);
            Log.Info($"端口号：{port}，获取到的进程编号：{processId}");

            // A process id of 0 is treated as nothing listening: it fails with type None, so Start
            // goes on to launch.
            if (processId == 0)
            {
                type = NginxStartFailedType.None;
                return false;
            }

            // A null id skips the process-name check and goes straight to the HTTP probe.
            if (processId != null)
            {
                var processName = Process.GetProcessById(processId.Value).ProcessName;
                if (processName != ProcessName)
                {
                    type = NginxStartFailedType.PortUsedByAnotherProcess;
                    return false;
                }
            }

            try
            {
                var url = $"http://127.0.0.1:{port}";
                // Any non-empty body from the root URL counts as working. An empty body gives
                // CommunicationFailure, and an exception is reported as None.
                var content = new RestSharpUtil(url, true).Get(string.Empty).Content;
                var success = !string.IsNullOrEmpty(content);
                type = success ? NginxStartFailedType.None : NginxStartFailedType.CommunicationFailure;
                return success;
            }
            catch (Exception)
            {
                type = NginxStartFailedType.None;
                return false;
            }
        }

        private static bool Start(string directory, string webPageDirectory)
        {
            if (!Directory.Exists(directory))
            {
                // Thrown before the config is written, so a missing folder leaves any existing
                // config file untouched.
                throw new ArgumentException($"{directory} 目录不存在");
            }
            //覆盖nginx配置文件
            OverrideNginxConfig(ConfigPath, LogsDirectory, webPageDirectory);
            var parameters = $" -c \"{ConfigPath}\"";
            return ProcessUtil.RunPorcess(directory, Name, parameters);
        }

        private static void OverrideNginxConfig(string configPath, string logsDirectory, string webPageDirectory)
        {
            var docDirectory = "";
            // A blank or missing DOC_DIR leaves the document root as an empty string in the
            // config.
            var docDir = JalleRenConfiguration.JalleRenServer.GetStringValue("DOC_DIR");
            if (!string.IsNullOrWhiteSpace(docDir))
            {
                docDirectory = docDir;
            }

            // Both ports come straight from NginxUtil, not from the Port property captured at type
            // initialization.
            var nginxConfigString = GetNginxConfigString(logsDirectory, webPageDirectory, docDirectory, NginxUtil.CachePort.ToString(), NginxUtil.WebPort.ToString());
            File.WriteAllText(configPath, nginxConfigString);
        }

        static void MonitorStatus()
        {
            Timer = new Timer();
            Timer.Elapsed += Timer_Elapsed;
            // 10000 ms is 10 seconds; with the 3-minute limit, this allows about 18 checks at
            // most.
            Timer.Interval = 10000;
            Timer.Start();
            MonitorStartTime = DateTime.Now;
        }

        static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var success = CheckIsStartSuccess(out NginxStartFailedType type, Port);
            // IsRunning is set before Type because a change of IsRunning resets Type to None; the
            // reverse order would lose the failure type.
            NginxStartupInfo.IsRunning = success;
            NginxStartupInfo.Type = type;
            // The timer ends at the first success or once 3 minutes have passed since
            // MonitorStatus, whichever comes first.
            if (success || DateTime.Now - MonitorStartTime >= MonitorDuration)
            {
                Timer.Stop();
                Timer.Close();
                Timer.Dispose();
            }
        }

        private static void NginxStartupInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var info = sender as NginxStartupInfo;
            // The NginxStartFailedTypeString notification matches neither case and is not logged.
            switch (e.PropertyName)
            {
                case nameof(info.IsRunning):
                    Log.Info($"nginx 启动成功：{info.IsRunning}");
                    break;
                case nameof(info.Type):
                    Log.Info("nginx 启动失败类型：" + info.Type.GetDescription());
                    break;
            }

        }

        /// <summary>
        /// 生成配置字符串
        /// </summary>
        /// <param name="logsDirectory">日志文件路径</param>
        /// <param name="docDirectory">文档目录 要求是绝对路径</param>
        /// <returns></returns>
        private static string GetNginxConfigString(string logsDirectory, string webPageDirectory, string docDirectory, string cachePort, string webPort)
        {
            // Each placeholder is replaced at every occurrence in the settings template; a
            // placeholder the template lacks changes nothing.
            var result = Settings.Default.Template_Nginx_Config
                                 .Replace("{LogsDirectory}", logsDirectory)
                                 .Replace("{WebPageDirectory}", webPageDirectory)
                                 .Replace("{CachePort}", cachePort)
                                 .Replace("{DocDir}", docDirectory)
                                 .Replace("{WebPort}", webPort);

            return result;
        }

        #endregion
    }
}
