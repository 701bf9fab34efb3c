/*
 * Checks the server for the latest client version and downloads the package when an update is due.
 * ExecuteAsync fills App.UpdateInfo through the API and then picks a path. When the config asks
 * for it, the package downloads at once; otherwise the local, ignored, minimum and latest versions
 * are compared. DownloadFileAsync streams the package into the history folder under a static lock
 * and reports through Messenger: progress as "ChangeProgressMessage", errors as
 * "ChangeDescMessage", and the saved path as "DownloadComplete". StopDownload clears a shared flag
 * that the read loop checks.
 */
using GalaSoft.MvvmLight.Messaging;
using Lecture.Repository.File;
using Lecture.Update.Core.API;
using Lecture.Update.Core.Helpers;
using Lecture.Update.Enums;
using Lecture.Update.Model;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lecture.Update.Service
{
    /// <summary>
    /// 更新服务类
    /// </summary>
    public class UpgradeService
    {
        /// <summary>
        /// Serializes downloads, so a second call waits until the first one has finished.
        /// </summary>
        private static readonly Object _Lock = new Object();

        /// <summary>
        /// Folder where downloaded packages are saved, named after the last segment of the package
        /// URL.
        /// </summary>
        private static string filePath = JalleRenPath.HistoryInstallationPackageDirectory;

        /// <summary>
        /// Checked before every read; StopDownload sets it to false to end the loop early.
        /// </summary>
        private static bool keepRunning;
        /// <summary>
        /// Set only when the read loop finished without being stopped. It decides whether the file
        /// is kept and "DownloadComplete" is sent.
        /// </summary>
        private static bool downloadComplete;


        /// <summary>
        /// 程序执行中
        /// </summary>
        /// <returns></returns>
        public static async Task ExecuteAsync()
        {
            // The API call is expected to set App.UpdateInfo. A missing result or an empty Code
            // ends the check with a message telling the user to retry.
            await UpgradeServiceApi.GetLatestVersionAsync().ConfigureAwait(false);
            if (App.UpdateInfo == null || string.IsNullOrWhiteSpace(App.UpdateInfo.Code))
            {
                Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<bool, string>(false, "未能查询到更新版本信息，请退出后再次尝试！"), "ChangeDescMessage");
                return;
            }
            // Without a config file, nothing further happens after the version query.
            if (UpdateConfigHelper.IsExistConfig)
            {
                if (UpdateConfigHelper.UpdateConfig.IsCheckUpdate)
                {
                    // When IsCheckUpdate is true, the package downloads without any version
                    // comparison.
                    MainAppUpdate();
                }
                else
                {
                    IndependentUpdate();
                }
            }
        }

        /// <summary>
        /// 独立更新
        /// </summary>
        private static async void IndependentUpdate()
        {
            ClientVersion versionModel = App.UpdateInfo;

            if (!UpdateConfigHelper.IsExistConfig)
            {
                Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<bool, string>(false, "未检测到本次更新配置！"), "ChangeDescMessage");
            }
            UpdateConfigDto updateConfig = UpdateConfigHelper.UpdateConfig;
            try
            {
                // A missing current version counts as 0.0, so any minimum version above that
                // forces a download.
                Version cur_version = new Version();
                if (!string.IsNullOrEmpty(updateConfig.CurVersion))
                {
                    cur_version = new Version(updateConfig.CurVersion);
                }

                // A missing ignored version counts as 0.0, which does not match a real latest
                // version.
                Version ignore_version = new Version();
                if (!string.IsNullOrEmpty(updateConfig.IgnoredVersion))
                {
                    ignore_version = new Version(updateConfig.IgnoredVersion);
                }

                // System.Version parsing throws on malformed text. That exception is caught below
                // and only logged.
                Version latest_version = new Version(versionModel.Code);
                Version min_version = new Version(versionModel.MinVersion);
                // The ignored version must equal the latest one with the same number of
                // components, because 1.3 and 1.3.0 compare as different. For example, with
                // current 1.2, minimum 1.0, latest 1.3 and ignored 1.3, the update is skipped.
                if (ignore_version == latest_version && cur_version >= min_version)
                {
                    Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<bool, string>(false, "已选择跳过此版本，当前版本不会再次更新！"), "ChangeDescMessage");
                    return;
                }
                // Below the minimum usable version, for example current 0.9 against minimum 1.0,
                // the download starts without asking.
                if (cur_version < min_version)
                {
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        DownloadFileAsync();
                    });
                    return;
                }
                else if (latest_version > cur_version)
                {
                    // Switches the window to its before-upgrade state and asks the user.
                    // Confirming runs BtnOkAction in MainViewModel, which starts the download.
                    OperationType operationType = OperationType.BeforeUpgrade;
                    Messenger.Default.Send(operationType, "ChangeOperationType");
                    Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<bool, string>(false, $"发现新版本V{latest_version}，是否需要更新？"), "ChangeDescMessage");
                }
                else
                {
                    Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<bool, string>(false, $"此次版本无更新！"), "ChangeDescMessage");
                }
            }
            catch (Exception e)
            {
                // Version comparison errors are only logged; the user sees no new message.
                App.Log.Error("对比版本失败，" + e.Message, e);
                return;
            }

        }
        /// <summary>
        /// 主程序更新
        /// </summary>
        private static void MainAppUpdate()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                DownloadFileAsync();
            });
        }

        /// <summary>
        /// 下载文件 
        /// </summary>
        public static async Task DownloadFileAsync()
        {
            ClientVersion versionModel = App.UpdateInfo;
            // The saved file name is the text after the last '/' in the URL. For example, a URL
            // ending in /a.zip gives a.zip.
            string fileType = versionModel.Url.Substring(versionModel.Url.LastIndexOf('/') + 1);
            var targetPath = Path.Combine(filePath, fileType);
            Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<double, string>(0, "下载文件"), "ChangeProgressMessage");
            // The whole download, including cleanup and notification, runs inside the lock.
            lock (_Lock)
            {
                //线程同步  一个一个执行线程
                try
                {
                    keepRunning = true;
                    FileStream fs = null;
                    try
                    {
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(versionModel.Url);
                        request.Method = "GET";
                        request.UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko";
                        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                        // HttpWebResponse reports -1 when the server sends no length. In that case
                        // bytes are counted but no percentage is sent.
                        long totalByte = response.ContentLength;
                        fs = new FileStream(targetPath, FileMode.Create);
                        long curWrited = 0;
                        using (Stream stream = response.GetResponseStream())
                        {
                            byte[] bArr = new byte[8192];
                            // Copies the stream in 8192-byte blocks until a read returns 0 or
                            // StopDownload clears the flag.
                            while (keepRunning)
                            {//步进写入文件，同时发送包进度信息：已传输字节数，总字节数
                                int size = stream.Read(bArr, 0, 8192);
                                if (totalByte != 0)
                                {
                                    curWrited += size;
                                    if (totalByte > 0)
                                    {
                                        // For example, 8192 bytes of a 16384-byte package give 50,
                                        // shown as "下载中...50.0%".
                                        double progress = curWrited * 100.0 / totalByte;
                                        string msg = string.Format("下载中...{0:F1}%", progress);
                                        Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<double, string>(progress, msg), "ChangeProgressMessage");
                                    }
                                }
                                // A zero-byte read marks the end of the stream and ends the loop
                                // before anything is written.
                                if (size == 0)
                                {
                                    break;
                                }
                                fs.Write(bArr, 0, size);
                            }
                        }
                        // A loop ended by StopDownload leaves the completion flag unset, so the
                        // partial file is removed below.
                        if (keepRunning)
                        {
                            downloadComplete = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Log.Error("下载失败，" + ex.Message, ex);
                        Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<bool, string>(false, "下载安装包失败，请联系系统管理员"), "ChangeDescMessage");
                    }
                    // The file is closed before the delete below, because the open stream would
                    // hold the file.
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    // Removes the partial package after a failure or a stop, ignoring errors from
                    // the delete.
                    if (!downloadComplete)
                    {
                        //删除传到一半的文件
                        try
                        {
                            System.IO.File.Delete(targetPath);
                        }
                        catch
                        {
                            //ignored
                        }
                    }
                    if (downloadComplete)
                    {
                        App.Log.Debug("下载完成:" + targetPath);
                        Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<double, string>(100, "下载完成"), "ChangeProgressMessage");
                        // MainViewModel.DownloadComplete picks up the saved path and installs or
                        // unzips it.
                        Messenger.Default.Send(targetPath, "DownloadComplete");
                    }

                }
                catch (Exception ex)
                {
                    App.Log.Debug("下载失败", ex);
                    Messenger.Default.Send(new System.Collections.Generic.KeyValuePair<bool, string>(false, "下载安装包失败，请联系系统管理员"), "ChangeDescMessage");
                }
            }
        }
        /// <summary>
        /// 终止下载
        /// </summary>
        public static void StopDownload()
        {
            // Takes effect at the next loop check inside DownloadFileAsync.
            keepRunning = false;
        }
    }
}
