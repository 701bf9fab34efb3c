/*
 * Offers a client update in one of two ways. It can hand the work to an external updater program,
 * or it can download the installer itself on a thread-pool thread. A download streams into
 * Documents\AlneTro\Temp and reports its progress through bound properties. When the download
 * completes, the installer is launched, running PowerPoint and Word processes are killed and the
 * application shuts down. BtnCompleteCommand acts as retry after a failed download and as cancel
 * otherwise. A static lock keeps downloads from overlapping, even across instances.
 */
using AlneTro.Core;
using AlneTro.Core.Helpers;
using JalleRen.Core.Helpers;
using AlneTro.Model.Update;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.IO;
using System.Net;
using System.Threading;
using JalleRen.Core.Util;
using System.Diagnostics;
using System.Windows;

namespace AlneTro.ViewModel.Update
{
    public class UpdateViewModel : ViewModelBase
    {
        public bool ForceUpdate { get { return AppVersion.ForceUpdate; } }
        public string Version
        {
            get
            {
                // Falls back to a placeholder label when no latest version is known, so this
                // getter does not throw.
                var sver = AppVersion.LatestClientVersion == null ? "未知版本" : AppVersion.LatestClientVersion.Code;
                return "检测到最新版本v" + sver + "，立即更新享受更好服务！";
            }
        }

        private Visibility downWarnVisibility = Visibility.Collapsed;
        public Visibility DownWarnVisibility
        {
            get { return this.downWarnVisibility; }
            set
            {
                this.downWarnVisibility = value;
                this.RaisePropertyChanged(() => this.DownWarnVisibility);
            }
        }

        /// <summary>
        /// 更新状态提示
        /// </summary>
        private string progText;
        public string ProgText
        {
            get { return this.progText; }
            set
            {
                this.progText = value;
                this.RaisePropertyChanged(() => this.ProgText);
            }
        }

        /// <summary>
        /// 更新进度条进度
        /// </summary>
        private double progValue;
        public double ProgValue
        {
            get { return this.progValue; }
            set
            {
                this.progValue = value;
                this.RaisePropertyChanged(() => this.ProgValue);
            }
        }

        private string updateProgressBtnText = "取消";

        public string UpdateProgressBtnText
        {
            get { return this.updateProgressBtnText; }
            set
            {
                this.updateProgressBtnText = value;
                this.RaisePropertyChanged(() => this.UpdateProgressBtnText);
            }
        }
        /// <summary>
        /// 下载完成
        /// </summary>
        private bool downOK;
        public bool DownOK
        {
            get { return this.downOK; }
            set
            {
                this.downOK = value;
                this.RaisePropertyChanged(() => this.DownOK);
            }
        }

        // True: 在下载期间保持KeepRunning = true
        private bool keepRunning;
        public bool KeepRunning
        {
            get { return this.keepRunning; }
            set
            {
                this.keepRunning = value;
                this.RaisePropertyChanged(() => this.KeepRunning);
            }
        }

        /// <summary>
        /// Static, so downloads started from different instances also run one after another.
        /// </summary>
        private readonly static object _Lock = new object();
        /// <summary>
        /// Static and public, so the upgrade phase is shared by all instances and set here before
        /// the progress view is told to show.
        /// </summary>
        public static UpgradeState UpgradeState = UpgradeState.BeforeUpgrade;

        // 下载地址
        private string downloadUrl;
        // 保存记录的文件
        private string filePath;

        /// <summary>
        /// Expects AppVersion.LatestClientVersion to be set, because its Url is read without a null
        /// check.
        /// </summary>
        public UpdateViewModel()
        {
            // 根据版本信息获取下载的地址
            this.downloadUrl = AppVersion.LatestClientVersion.Url;
            // 获取.exe下载包的文件名
            var fileName = this.downloadUrl.Substring(this.downloadUrl.LastIndexOf('/') + 1);
            //绑定要保存的下载文件绝对路径
            AppParameters.GetDocDirectory();
            // 检查是否存在需要保存下载包的文件夹;
            if (!Directory.Exists(FileUtil.MyDocuments + "\\AlneTro\\Temp"))
            {
                Directory.CreateDirectory(FileUtil.MyDocuments + "\\AlneTro\\Temp");
            }
            // 记录文件地址等于放下载.exe下载包的文件夹地址+下载文件的名称
            this.filePath = FileUtil.MyDocuments
                           + "\\AlneTro\\Temp\\" + fileName;
        }

        private RelayCommand btnOkCommand;

        /// <summary>
        /// Gets the BtnOkCommand.
        /// </summary>
        public RelayCommand BtnOkCommand
        {
            get
            {
                return this.btnOkCommand
                    ?? (this.btnOkCommand = new RelayCommand(BtnOkAction));
            }
            set
            {
                this.btnOkCommand = value;
            }
        }

        private void BtnOkAction()
        {
            // With the external updater enabled, this instance downloads nothing; it marks the
            // config to check for updates, saves it, and starts JalleRen.Update.exe from the
            // current directory.
            if (App.GetCurrentApp().UseUpdateClient)
            {
                if (!AppUpgradeHelper.IsExistConfig)
                {
                    Messenger.Default.Send<string>("缺少必要的配置信息", "ShowTipWindow");
                }
                else
                {
                    AppUpgradeHelper.UpdateConfig.IsCheckUpdate = true;
                    AppUpgradeHelper.UpdateYamlFile();
                    ProcessUtil.AsyncRunApp(Path.Combine(Environment.CurrentDirectory, "JalleRen.Update.exe"), "", "", true);
                }
            }
            else
            {
                // Without the external updater, the state moves to loading, the progress view is
                // told to show, and the download starts in process.
                UpgradeState = UpgradeState.LoadingUpgrade;
                Messenger.Default.Send(UpgradeState, "UpgradeWindow_ShowProgress");
                StartUpgrade();
            }
        }
        /// <summary>
        /// 启动更新线程
        /// </summary>
        private void StartUpgrade(UpgradeState upgradeState = UpgradeState.LoadingUpgrade)
        {
            // Resets the warning, progress and button text first, because this method also runs as
            // the retry from BtnCompleteCommand after a failed attempt.
            this.DownWarnVisibility = Visibility.Collapsed;
            this.ProgText = string.Empty;
            this.ProgValue = 0;
            this.UpdateProgressBtnText = "取消";
            // Runs the download off the UI thread so the dialog stays responsive; the property
            // setters therefore raise change notifications from the worker thread.
            ThreadPool.QueueUserWorkItem((_) =>
            {
                this.DownloadFile();
            });
        }

        /// <summary>
        /// 下载更新文件
        /// </summary>
        private void DownloadFile()
        {
            lock (_Lock)
            {
                try
                {
                    // Setting the flag inside the lock means a cancel only affects the download
                    // that currently holds it.
                    this.KeepRunning = true;
                    FileStream fs = null;
                    try
                    {
                        // 从下载网站获取下载内容
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(downloadUrl);
                        httpWebRequest.Method = "GET";
                        httpWebRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko";
                        System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                        // 获取程序大小
                        long contentSize = resp.ContentLength;
                        // 将下载的程序内容保存到本地文件中
                        fs = new FileStream(this.filePath, FileMode.Create);
                        // 进度条显示下载情况
                        long readSize = 0;
                        using (var ss = resp.GetResponseStream())
                        {
                            byte[] buffer = new byte[8192];
                            // ContentLength is -1 when the server sends no length, so progress is
                            // computed only for a positive size; with 16384 bytes, two 8192-byte
                            // reads report 50.0% and then 100.0%.
                            while (this.KeepRunning)
                            {
                                var size = ss.Read(buffer, 0, 8192);
                                if (contentSize != 0)
                                {
                                    readSize += size;
                                    if (contentSize > 0)
                                    {
                                        var percent = readSize * 100.0 / contentSize;
                                        this.ProgText = string.Format("更新中...{0:F1}%", percent);
                                        this.ProgValue = percent;
                                    }
                                }
                                // A read of zero bytes marks the end of the stream; progress is
                                // updated before this check, which is harmless because size adds
                                // nothing.
                                if (size == 0) break;
                                fs.Write(buffer, 0, size);
                            }
                        }
                        // DownOK becomes true only if the loop ended at the end of the stream and
                        // not because KeepRunning was cleared by a cancel.
                        if (this.KeepRunning)
                        {
                            this.DownOK = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed request or read makes the warning visible and relabels the
                        // button, which turns BtnCompleteCommand into a retry.
                        App.Log.Debug(ex);
                        this.DownWarnVisibility = Visibility.Visible;
                        this.UpdateProgressBtnText = "立即更新";
                    }
                    // The stream is closed on both success and failure so that the file can be
                    // deleted or executed afterwards.
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    // Any incomplete or cancelled file is removed; errors during deletion are
                    // ignored so they cannot mask the original outcome.
                    if (!this.DownOK)
                    {
                        try
                        {
                            File.Delete(this.filePath);
                        }
                        catch { }
                    }
                    if (this.DownOK)
                    {
                        App.Log.Debug("启动安装程序:" + this.filePath);

                        // Opens the downloaded installer through the shell with show command 1
                        // (SW_SHOWNORMAL), then ends the Office processes and shuts the
                        // application down.
                        NativeMethods.ShellExecute(IntPtr.Zero, "open", this.filePath, "", "", 1);
                        App.Log.Debug("启动安装程序完成:" + this.filePath);

                        foreach (Process p in Process.GetProcessesByName("POWERPNT"))
                        {
                            p.Kill();
                        }
                        foreach (Process p in Process.GetProcessesByName("WINWORD"))
                        {
                            p.Kill();
                        }
                        App.GetCurrentApp().ApplicationShutdown();
                    }

                }
                catch (Exception ex)
                {
                    // The outer catch covers failures outside the inner handler, such as launching
                    // the installer or killing the processes, and shows a tip message.
                    App.Log.Debug("下载失败", ex);
                    Messenger.Default.Send("下载安装包失败，请联系系统管理员", "ShowTipWindow");
                }
            }

        }

        private RelayCommand btnCompleteCommand;

        /// <summary>
        /// Gets the BtnCompleteCommand.
        /// </summary>
        public RelayCommand BtnCompleteCommand
        {
            get
            {
                return this.btnCompleteCommand
                    ?? (this.btnCompleteCommand = new RelayCommand(
                                          () =>
                                          {
                                              // The warning is visible only after a failed
                                              // download, so here the button retries; otherwise it
                                              // cancels by clearing the backing field that the
                                              // loop reads and asks the window to close.
                                              if (this.downWarnVisibility == Visibility.Visible)
                                                  StartUpgrade();
                                              else
                                              {
                                                  this.keepRunning = false;
                                                  Messenger.Default.Send(string.Empty, "UpdateClose");
                                              }
                                          }));
            }
            set
            {
                this.btnCompleteCommand = value;
            }
        }
    }
}
