using JalleRen.Core.Helpers;
using JalleRen.Core.Util;

using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.Model.Update;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;

using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;

namespace AlneTro.ViewModel.Update {
    public class UpdateViewModel : ViewModelBase {
        public UpdateViewModel() {
            downloadUrl = AppVersion.LatestClientVersion.Url;
            var fileName = downloadUrl.Substring(downloadUrl.LastIndexOf('/') + 1);
            var userDocPath = AppParameters.GetDocDirectory();
            if (!System.IO.Directory.Exists(FileUtil.MyDocuments + "\\AlneTro\\Temp")) {
                System.IO.Directory.CreateDirectory(FileUtil.MyDocuments + "\\AlneTro\\Temp");
            }
            filePath = FileUtil.MyDocuments + "\\AlneTro\\Temp\\" + fileName;
        }
        #region 变量

        private static readonly object _Lock = new object();

        public static UpgradeState UpgradeState = UpgradeState.BeforeUpgrade;

        // 下载错误提示 是否显示
        private Visibility downWarnVisibility = Visibility.Collapsed;
        // 进度条 值
        private string progText;
        private double progValue;
        // 成功: 下载完成
        private bool downOK;
        // 是否继续运行
        private bool keepRunning;
        private string downloadUrl;
        private string filePath;
        //按钮文案
        private string updateProgressBtnText = "取消";
        #endregion

        #region 属性
        public bool ForceUpdate => AppVersion.ForceUpdate;
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version => $"检测到最新版本v{(AppVersion.LatestClientVersion == null ? "未知版本" : AppVersion.LatestClientVersion.Code)}，立即更新享受更好服务！";

        /// <summary>
        /// 有下载错误时 显示
        /// </summary>
        public Visibility DownWarnVisibility {
            get {
                return downWarnVisibility;
            }
            set {
                downWarnVisibility = value;
                RaisePropertyChanged(() => DownWarnVisibility);
            }
        }
        public string ProgText {
            get {
                return progText;
            }
            set {
                progText = value;
                RaisePropertyChanged(() => ProgText);
            }
        }

        public double ProgValue {
            get {
                return progValue;
            }
            set {
                progValue = value;
                RaisePropertyChanged(() => ProgValue);
            }
        }

        public string UpdateProgressBtnText {
            get {
                return updateProgressBtnText;
            }
            set {
                updateProgressBtnText = value;
                RaisePropertyChanged(() => UpdateProgressBtnText);
            }
        }

        /// <summary>
        /// 下载完成
        /// </summary>
        public bool DownOK {
            get {
                return downOK;
            }
            set {
                downOK = value;
                RaisePropertyChanged(() => DownOK);
            }
        }

        /// <summary>
        /// 是否继续下载
        /// </summary>
        public bool KeepRunning {
            get {
                return keepRunning;
            }
            set {
                keepRunning = value;
                RaisePropertyChanged(() => KeepRunning);
            }
        }
        #endregion

        #region 命令
        private RelayCommand btnOkCommand;
        public RelayCommand BtnOkCommand {
            get {
                if (btnOkCommand == null) {
                    btnOkCommand = new RelayCommand(BtnOkAction);
                }
                return btnOkCommand;
            }
            set { btnOkCommand = value; }
        }

        private RelayCommand btnCompleteCommand;
        public RelayCommand BtnCompleteCommand {
            get {
                if (btnCompleteCommand == null) {
                    btnCompleteCommand = new RelayCommand(BtnCompleteAction);
                }
                return btnCompleteCommand;
            }
            set { btnCompleteCommand = value; }
        }
        #endregion

        #region 获取属性的方法
        private void BtnOkAction() {
            if (App.GetCurrentApp().UseUpdateClient) {
                if (!AppUpgradeHelper.IsExistConfig) {
                    Messenger.Default.Send<string>("缺少必要的配置信息", "ShowTipWindow");
                } else {
                    AppUpgradeHelper.UpdateConfig.IsCheckUpdate = true;
                    AppUpgradeHelper.UpdateYamlFile();
                    ProcessUtil.AsyncRunApp(Path.Combine(Environment.CurrentDirectory, "JalleRen.Update.exe"), "", "", true);
                }
            } else {
                UpgradeState = UpgradeState.LoadingUpgrade;
                Messenger.Default.Send<UpgradeState>(UpgradeState, "UpgradeWindow_ShowProgress");
                StartUpgrade();
            }
        }
        #endregion

        #region 方法

        //开始更新程序
        private void StartUpgrade(UpgradeState upgradeState = UpgradeState.LoadingUpgrade) {
            DownWarnVisibility = Visibility.Collapsed;
            ProgText = string.Empty;
            ProgValue = 0;
            UpdateProgressBtnText = "取消";
            ThreadPool.QueueUserWorkItem(_ =>
            {
                DownloadFile();
            });
        }

        private void DownloadFile() {
            lock (_Lock) {
                try {
                    KeepRunning = true;
                    FileStream saveFileStream = null;
                    try {
                        long totalSize; //文件总大小
                        HttpWebRequest Myrq = (HttpWebRequest)WebRequest.Create(downloadUrl);
                        Myrq.Method = "GET";
                        // 模拟客户端浏览器版本     
                        Myrq.UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko";
                        HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
                        totalSize = myrp.ContentLength;
                        saveFileStream = new FileStream(filePath, FileMode.Create);
                        long totalDownloadedByte = 0;
                        using (var stream = myrp.GetResponseStream()) {
                            // 每次缓存大小：8K
                            var by = new byte[1024 * 8];
                            while (KeepRunning) {
                                int osize = stream.Read(by, 0, 8192);
                                if (totalSize != 0) {
                                    totalDownloadedByte += osize;
                                    if (totalSize > 0) {
                                        double percent = (totalDownloadedByte * 100.0) / totalSize;
                                        ProgText = $"更新中...{percent:f1}%";
                                        // 当前进度
                                        ProgValue = percent;
                                    }
                                }
                                if (osize == 0) {
                                    break;
                                }
                                saveFileStream.Write(by, 0, osize);
                            }
                        }
                        // 继续运行 说明没有中断 没有取消下载
                        if (KeepRunning) {
                            DownOK = true;
                        }
                    } catch (Exception ex) {
                        App.Log.Debug(ex);
                        DownWarnVisibility = Visibility.Visible;

                        UpdateProgressBtnText = "立即更新";
                    }
                    if (saveFileStream != null) {
                        saveFileStream.Close();
                    }

                    if (!DownOK) {
                        try {
                            File.Delete(filePath);
                        } catch {
                        }
                    }
                    if (DownOK) {
                        App.Log.Debug($"启动安装程序:{filePath}");
                        NativeMethods.ShellExecute(IntPtr.Zero, "open", filePath, "", "", 1);
                        App.Log.Debug($"启动安装程序完成:{filePath}");
                        foreach (var item in Process.GetProcessesByName("POWERPNT")) {
                            item.Kill();
                        }
                        foreach (var itemWord in Process.GetProcessesByName("WINWORD")) {
                            itemWord.Kill();
                        }
                        App.GetCurrentApp().ApplicationShutdown();
                    }
                } catch (Exception ex) {
                    App.Log.Debug($"下载失败", ex);
                    Messenger.Default.Send("下载安装包失败，请联系系统管理员", "ShowTipWindow");
                }
            }
        }

        private void BtnCompleteAction() {
            if (downWarnVisibility != Visibility.Visible) {
                keepRunning = false;
                Messenger.Default.Send(string.Empty, "UpdateClose");
            } else {
                StartUpgrade();
            }

        }

        #endregion
    }
}
