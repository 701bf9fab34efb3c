/*
 * Checks the server for the latest client version and downloads its package into a Temp folder
 * under the user's Personal folder. ExecuteAsync awaits UpgradeServiceApi.GetLatestVersionAsync
 * and then reads App.UpdateInfo. When an update config exists, it either downloads at once
 * (IsCheckUpdate) or compares versions first. Results go out over the MvvmLight messenger: status
 * text on "ChangeDescMessage", progress on "ChangeProgressMessage" and the saved package path on
 * "DownloadComplete". The download state is static and shared: a lock lets only one download run
 * at a time, and StopDownload ends the read loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using JalleRen.Update.Core.API;
using JalleRen.Update.Core.Helpers;
using JalleRen.Update.Enums;
using GalaSoft.MvvmLight.Messaging;

namespace JalleRen.Update.Service
{
    public class UpgradeService
    {
        /// <summary>
        /// DownloadFileAsync can be queued from MainAppUpdate, IndependentUpdate and
        /// MainViewModel.BtnOkAction. This lock makes those downloads run one after another.
        /// </summary>
        private static readonly object _Lock = new object();
        /// <summary>
        /// The path ends with a backslash, so the package file name is appended directly.
        /// </summary>
        static string filePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\JalleRenUpdate\\Temp\\";
        /// <summary>
        /// This flag is set true at the start of each download. StopDownload clears it to end the
        /// read loop.
        /// </summary>
        private static bool keepRunning;
        /// <summary>
        /// This flag is set only when the read loop ends without a stop request. It decides whether
        /// the file is kept and announced.
        /// </summary>
        private static bool downloadComplete;

        /// <summary>
        /// The static constructor creates the download folder once, before any member is used.
        /// </summary>
        static UpgradeService()
        {
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
        }

        /// <summary>
        /// 检查更新并下载
        /// </summary>
        /// <returns></returns>
        public static async Task ExecuteAsync()
        {
            await UpgradeServiceApi.GetLatestVersionAsync().ConfigureAwait(false);
            // Later code parses Code as a Version, so a missing record or a blank Code ends the
            // check here with a message.
            if (App.UpdateInfo == null || string.IsNullOrWhiteSpace(App.UpdateInfo.Code))
            {
                Messenger.Default.Send(new KeyValuePair<bool, string>(false, "未能查询到更新版本信息，请退出后再次尝试！"), "ChangeDescMessage");
                return;
            }

            // Without a config nothing further happens. With IsCheckUpdate set, the download
            // starts without comparing versions.
            if (UpdateConfigHelper.IsExistConfig)
            {
                if (UpdateConfigHelper.UpdateConfig.IsCheckUpdate)
                {
                    MainAppUpdate();
                }
                else
                {
                    IndependentUpdate();
                }
            }
        }

        /// <summary>
        /// 比较版本是否需要独立更新
        /// </summary>
        /// <returns></returns>
        private static async void IndependentUpdate()
        {
            var info = App.UpdateInfo;
            if (!UpdateConfigHelper.IsExistConfig)
                Messenger.Default.Send(new KeyValuePair<bool, string>(false, "未检测到本次更新配置！"), "ChangeDescMessage");
            var updateConfig = UpdateConfigHelper.UpdateConfig;
            try
            {
                // An empty CurVersion stays Version() (0.0), so any minimum above 0.0 forces a
                // download.
                var version = new Version();
                if (!string.IsNullOrEmpty(updateConfig.CurVersion))
                    version = new Version(updateConfig.CurVersion);
                var ignoredVersion = new Version();
                if (!string.IsNullOrEmpty(updateConfig.IgnoredVersion))
                    ignoredVersion = new Version(updateConfig.IgnoredVersion);
                // Code and MinVersion must parse as versions such as "2.0" or "2.0.1". A null or
                // malformed value throws, and the catch below only logs it.
                var compareVersion = new Version(info.Code);
                var minVersion = new Version(info.MinVersion);

                // The skip applies only when the user ignored exactly this version and the current
                // version still meets the minimum. For example: current 1.3, minimum 1.2, ignored
                // 2.0, server 2.0 gives a skip. With current 1.1, the ignore is bypassed.
                if (ignoredVersion == compareVersion && version >= minVersion)
                {
                    Messenger.Default.Send(new KeyValuePair<bool, string>(false, "已选择跳过此版本，当前版本不会再次更新！"), "ChangeDescMessage");
                    return;
                }

                // A version below the minimum is downloaded without asking the user.
                if (version < minVersion)
                {
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        DownloadFileAsync();
                    });
                    return;
                }

                // Version compares missing parts as lower, so a current version "1.2" counts as
                // older than "1.2.0". BeforeUpgrade switches the window to the prompt, and
                // BtnOkAction starts the download.
                if (compareVersion > version)
                {
                    Messenger.Default.Send(OperationType.BeforeUpgrade, "ChangeOperationType");
                    Messenger.Default.Send(new KeyValuePair<bool, string>(false, $"发现新版本V{compareVersion}，是否需要更新？"), "ChangeDescMessage");
                }
                else
                {
                    Messenger.Default.Send(new KeyValuePair<bool, string>(false, $"此次版本无更新！"), "ChangeDescMessage");
                }
            }
            catch (Exception ex)
            {
                App.Log.Error("对比版本失败，" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 是否需要主程序更新
        /// </summary>
        /// <returns></returns>
        private static void MainAppUpdate()
        {
            ThreadPool.QueueUserWorkItem(_ => DownloadFileAsync());
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <returns></returns>
        public static async Task DownloadFileAsync()
        {
            var info = App.UpdateInfo;
            // The file name is the text after the last '/'. For example, ".../pkg/app_2.0.zip"
            // gives "app_2.0.zip". With no '/', LastIndexOf returns -1, the start is 0, and the
            // whole Url is used.
            var fileName = info.Url.Substring(info.Url.LastIndexOf('/') + 1);
            var path = filePath + fileName;
            // This reset is sent before the lock, so a download waiting on the lock already shows
            // 0.
            Messenger.Default.Send(new KeyValuePair<double, string>(0, "下载文件"), "ChangeProgressMessage");
            // The lock is held for the whole transfer, including the network wait.
            lock (_Lock)
            {
                try
                {
                    keepRunning = true;         //改为false停止下载
                    FileStream fs = null;
                    try
                    {
                        var request = (HttpWebRequest)WebRequest.Create(info.Url);    //实例化WebRequest类
                        request.Method = "GET";                     // 设置获取方式GET，POST
                        request.UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko";
                        // GetResponse throws a WebException on error statuses. That exception is
                        // caught below, before any file is created, so fs stays null.
                        var response = (HttpWebResponse)request.GetResponse();       //执行请求返回的HTTP响应
                        // ContentLength is -1 when the server sends no length. Bytes are still
                        // counted, but no percentage is sent because of the totalBytes > 0 check.
                        long totalBytes = response.ContentLength;
                        // FileMode.Create overwrites a package left by an earlier download with
                        // the same name.
                        fs = new FileStream(path, FileMode.Create);
                        long totalDownloadedByte = 0;
                        using (Stream stream = response.GetResponseStream())
                        {
                            byte[] by = new byte[1024 * 8];
                            while (keepRunning)
                            {
                                // Read returns 0 only at end of stream, and that final pass still
                                // sends a progress message. For example, 20000 bytes read as 8192,
                                // 8192 and 3616 give 40.96%, 81.92% and 100%, then a repeated 100%
                                // on the zero read.
                                int osize = stream.Read(by, 0, by.Length);
                                if (totalBytes != 0)
                                {
                                    totalDownloadedByte = osize + totalDownloadedByte;
                                    if (totalBytes > 0L)
                                    {
                                        var progress = totalDownloadedByte * 100d / totalBytes;
                                        string msg = $"下载中...{progress:F1}%";
                                        Messenger.Default.Send(new KeyValuePair<double, string>(progress, msg), "ChangeProgressMessage");
                                    }
                                }
                                if (osize == 0)
                                {
                                    break;
                                }
                                fs.Write(by, 0, osize);
                            }
                        }
                        // After a StopDownload the loop exits with keepRunning false. The file is
                        // then treated as incomplete and deleted below.
                        if (keepRunning)
                        {
                            downloadComplete = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Log.Debug(ex);
                        Messenger.Default.Send(new KeyValuePair<bool, string>(false, $"下载安装包失败，请联系系统管理员"), "ChangeDescMessage");
                    }
                    // The stream is closed on both success and failure, so the partial file is no
                    // longer open when the delete below runs.
                    if (fs != null)
                        fs.Close();
                    // Errors while deleting the partial file are ignored, so a leftover file does
                    // not replace the failure message.
                    if (downloadComplete == false)
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch
                        {
                        }
                    }

                    if (downloadComplete)
                    {
                        App.Log.Debug("下载完成:" + path);
                        Messenger.Default.Send(new KeyValuePair<double, string>(100, "下载完成"), "ChangeProgressMessage");
                        // MainViewModel.DownloadComplete receives the full local path and decides
                        // between installing and unpacking.
                        Messenger.Default.Send(path, "DownloadComplete");
                    }
                }
                catch (Exception ex)
                {
                    App.Log.Debug("下载失败", ex);
                    Messenger.Default.Send(new KeyValuePair<bool, string>(false, $"下载安装包失败，请联系系统管理员"), "ChangeDescMessage");
                }
            }
        }

        /// <summary>
        /// This only sets a flag. A Read already in progress finishes before the loop sees it.
        /// </summary>
        public static void StopDownload()
        {
            keepRunning = false;
        }
    }
}
