/*
 * Checks the server for a newer add-in version, then downloads and runs its installer.
 * CheckSoftUpgrade must run first, because it stores the version and download URL that
 * StartUpgrade reads. During the download, progress updates ProgValue. On success the installer is
 * started and every POWERPNT process is killed. The callback then receives the error, or null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using PowerPointAddIn.Core.Helper;

namespace PowerPointAddIn.ViewModel
{
    /// <summary>
    /// 插件更新：比较服务器上的版本和已安装的版本，下载新版本安装包并安装
    /// </summary>
    public class UpdateViewModel : BaseViewModel
    {
        private string downloadUrl;
        private int progValue;

        /// <summary>
        /// 服务器上的最新版本
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// 下载进度，0 到 100
        /// </summary>
        public int ProgValue
        {
            get => progValue;
            set { progValue = value; OnPropertyChanged(nameof(ProgValue)); }
        }

        /// <summary>
        /// 服务器上有比已安装版本新的版本时返回 true
        /// </summary>
        public bool CheckSoftUpgrade()
        {
            var serverVersion = HttpClientHelper.GetServerVersion();
            Version = serverVersion.Item1;
            downloadUrl = serverVersion.Item2;
            return ValvoroUtil.CompareVersion(Version, ValvoroUtil.GetAppVersion());
        }

        /// <summary>
        /// 下载安装包；下载完成后启动安装并关闭 PowerPoint，好让安装程序替换插件
        /// </summary>
        public void StartUpgrade(Action<Exception> completed)
        {
            // The installer goes to the temp folder under the file name from the URL path; a URL
            // ending in /setup.exe gives setup.exe in %TEMP%.
            var filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(downloadUrl).LocalPath));
            var webClient = new WebClient();
            webClient.DownloadProgressChanged += (sender, e) => ProgValue = e.ProgressPercentage;
            webClient.DownloadFileCompleted += (sender, e) =>
            {
                // The client is disposed only here, so it stays alive until the asynchronous
                // download has ended.
                webClient.Dispose();
                if (e.Error == null)
                {
                    ThreadCache.LogInfo.Info("安装新版本：" + Version);
                    Process.Start(filePath);
                    foreach (var process in Process.GetProcessesByName("POWERPNT"))
                    {
                        process.Kill();
                    }
                }
                // Runs on success and failure alike.
                completed(e.Error);
            };
            webClient.DownloadFileAsync(new Uri(downloadUrl), filePath);
        }
    }
}
