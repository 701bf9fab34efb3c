/*
 * View model for the updater window; it drives the update as a chain of Messenger messages.
 * "MainWindow_Init" lists running processes and ends them one by one, then "KillProcessesEnd"
 * starts UpgradeService.ExecuteAsync. "ChangeDescMessage" and "ChangeProgressMessage" update the
 * status text and progress bar. "DownloadComplete" installs the package: a difference package is
 * backed up, unzipped and applied by UpdateService, with the backup restored on failure. A full
 * package is launched and the updater shuts down. No handlers are registered when the update
 * config is missing.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Lecture.Repository.File;
using Lecture.Update.Core.Helpers;
using Lecture.Update.Enums;
using Lecture.Update.Model;
using Lecture.Update.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Lecture.Update.ViewModel
{
    public class MainViewModel : ViewModelBase
    {

        private string descMessage = "读取配置信息中......";

        public string DescMessage
        {
            get { return descMessage; }
            set
            {
                this.descMessage = value;
                RaisePropertyChanged(() => DescMessage);
            }
        }

        private double progressVal;

        public double ProgressVal
        {
            get { return progressVal; }
            set
            {
                this.progressVal = value;
                RaisePropertyChanged(() => ProgressVal);
            }
        }

        private double progressMin;

        public double ProgressMin
        {
            get { return progressMin; }
            set
            {
                this.progressMin = value;
                RaisePropertyChanged(() => ProgressMin);
            }
        }

        private double progressMax;

        public double ProgressMax
        {
            get { return progressMax; }
            set
            {
                this.progressMax = value;
                RaisePropertyChanged(() => ProgressMax);
            }
        }

        private bool progressDisplay;

        public bool ProgressDisplay
        {
            get { return progressDisplay; }
            set
            {
                this.progressDisplay = value;
                RaisePropertyChanged(() => ProgressDisplay);
            }
        }

        private bool startMainApp;

        public bool StartMainApp
        {
            get { return startMainApp; }
            set
            {
                this.startMainApp = value;
                RaisePropertyChanged(() => StartMainApp);
            }
        }

        private bool showStartMain;

        public bool ShowStartMain
        {
            get { return showStartMain; }
            set
            {
                this.showStartMain = value;
                RaisePropertyChanged(() => ShowStartMain);
            }
        }

        /// <summary>
        /// Backup folders under %TEMP% that hold copies of the application and localization roots
        /// while a difference update runs.
        /// </summary>
        string applicationRootDirectory_temp;
        string localizationRootDirectory_temp;
        static string decompressionPath;
        private ObservableCollection<Process> processes;

        public ObservableCollection<Process> Processes
        {
            get { return processes; }
            set
            {
                this.processes = value;
                RaisePropertyChanged(() => Processes);
            }
        }


        /// <summary>
        /// Progress starts at 0 with a maximum of 0, and starting the main app is selected by
        /// default.
        /// </summary>
        public MainViewModel()
        {
            ProgressVal = ProgressMin = ProgressMax = 0;
            ProgressDisplay = ShowStartMain = false;
            StartMainApp = true;
            var system_temp = Environment.GetEnvironmentVariable("TEMP");
            applicationRootDirectory_temp = Path.Combine(system_temp, "ApplicationRoot");
            localizationRootDirectory_temp = Path.Combine(system_temp, "LocalizationRoot");

            // Without a config the window shows only an error; no message handlers are registered,
            // so none of the update flow can start.
            if (!UpdateConfigHelper.IsExistConfig)
            {
                ProgressMax = 0;
                DescMessage = "未能获取到相关更新配置信息！";
                return;
            }
            decompressionPath = JalleRenPath.UnzipFileDirectory;
            // Registration here ties each message token to its step in the flow; senders elsewhere
            // must use the same tokens and payload types.
            Messenger.Default.Register<string>(this, "MainWindow_Init", InitData);
            Messenger.Default.Register<string>(this, "KillProcessesEnd", ExecuteUpdate);
            Messenger.Default.Register<KeyValuePair<bool, string>>(this, "ChangeDescMessage", ChangeDescMessage);
            Messenger.Default.Register<string>(this, "DownloadComplete", DownloadComplete);
            Messenger.Default.Register<KeyValuePair<double, string>>(this, "ChangeProgressMessage", ChangeProgressMessage);
        }

        private RelayCommand btnCompleteCommand;

        public RelayCommand BtnCompleteCommand
        {
            get
            {
                if (btnCompleteCommand == null)
                {
                    btnCompleteCommand = new RelayCommand(BtnCompleteAction);
                }
                return btnCompleteCommand;
            }
            set => btnCompleteCommand = value;
        }

        /// <summary>
        /// Runs when the user finishes. It optionally launches the main app, then sends
        /// "StopDownload".
        /// </summary>
        private void BtnCompleteAction()
        {
            App.Log.Info($"是否启动主应用{StartMainApp}");
            if (StartMainApp)
            {
                MainAppDto mainApp = UpdateConfigHelper.UpdateConfig.MainApp;
                // The main app path is relative to the updater's own executable folder and is
                // launched with the configured startup arguments.
                string path = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), mainApp.Path);
                ProcessUtil.ExecuteCmd(path, mainApp.StartupParmas);
            }
            Messenger.Default.Send(string.Empty, "StopDownload");
        }

        private RelayCommand btnOkCommand;

        public RelayCommand BtnOkCommand
        {
            get
            {
                if (btnOkCommand == null)
                {
                    btnOkCommand = new RelayCommand(BtnOkAction);
                }
                return btnOkCommand;
            }
            set => btnOkCommand = value;
        }

        /// <summary>
        /// The user confirmed the prompt from IndependentUpdate. The window switches to its loading
        /// state and the download runs on a thread-pool thread.
        /// </summary>
        private void BtnOkAction()
        {

            OperationType operationType = OperationType.LoadingUpgrade;
            Messenger.Default.Send(operationType, "ChangeOperationType");
            ThreadPool.QueueUserWorkItem(_ =>
            {
                UpgradeService.DownloadFileAsync();
            });
        }

        /// <summary>
        /// Clears any earlier version info, shows the running processes and ends them off the UI
        /// thread.
        /// </summary>
        private async void InitData(string obj)
        {
            App.UpdateInfo = null;
            var processes = ProcessUtil.QueryRunProcess();

            if (processes.Any())
            {
                DescMessage = "存在未结束进程，结束中......";
            }
            Processes = new ObservableCollection<Process>(processes);
            // While processes are being ended, the bar counts processes rather than percent. For
            // example, 3 processes give a maximum of 3.
            ProgressMax = processes.Count;
            await Task.Run(() =>
            {
                KillProcesses();
            });
        }

        /// <summary>
        /// Ends processes one at a time and, when done, sends "KillProcessesEnd" so the update
        /// check starts.
        /// </summary>
        private async void KillProcesses()
        {
            while (Processes.Any())
            {
                Process item = Processes.First();

                // The list is bound to the UI, so it is changed on the dispatcher thread. A failed
                // Kill is logged and the loop still continues.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DescMessage = "结束" + item.ProcessName + "进程中....";
                    Processes.Remove(item);
                    try
                    {
                        item.Kill();
                    }
                    catch (Exception ex)
                    {
                        App.Log.Error("结束进程失败：" + ex.Message, ex);
                    }
                    // Assigning the collection to itself raises PropertyChanged for Processes
                    // again.
                    Processes = Processes;
                });
                // The wait runs off the UI thread so the window keeps responding while the process
                // exits.
                item.WaitForExit();
                // Shows how many have ended. For example, with 3 processes and 2 left, the value
                // is 1.
                ProgressVal = ProgressMax - Processes.Count;
            }
            DescMessage = "相关进程结束完毕......";
            ProgressMax = 0;
            Messenger.Default.Send(string.Empty, "KillProcessesEnd");
        }

        private void ExecuteUpdate(string obj)
        {
            DescMessage = "获取更新信息......";
            // Starts the version check and download without awaiting it; results come back as
            // messages.
            UpgradeService.ExecuteAsync();
        }

        private void ChangeDescMessage(KeyValuePair<bool, string> val)
        {
            // The key says whether the progress bar is shown and the value is the status text.
            ProgressDisplay = val.Key;
            DescMessage = val.Value;
        }

        private void ChangeProgressMessage(KeyValuePair<double, string> obj)
        {
            // Download and file progress are percentages, so the maximum is reset to 100 and the
            // bar is shown.
            ProgressMax = 100;
            ProgressVal = obj.Key;
            ChangeDescMessage(new KeyValuePair<bool, string>(true, obj.Value));
        }
        private async void DownloadComplete(string filePath)
        {
            // The update type comes from the version info that UpgradeService loaded. A null value
            // falls to the default branch.
            switch (App.UpdateInfo?.ClientUpdateType)
            {
                case UpdateType.Difference:
                    App.Log.Debug("启动解压程序:" + filePath);
                    if (!File.Exists(filePath))
                    {
                        ChangeDescMessage(new KeyValuePair<bool, string>(false, "未能查询到相关解压文件"));
                        ShowStartMain = false;
                        return;
                    }
                    await Task.Run(() =>
                    {
                        ChangeDescMessage(new KeyValuePair<bool, string>(false, "文件备份中..."));
                    });
                    // A failed backup stops the update before anything is unzipped or changed.
                    if (!AddFileBackup())
                    {

                        ChangeDescMessage(new KeyValuePair<bool, string>(false, "备份文件失败"));
                        ShowStartMain = false;
                        return;
                    }

                    bool unzipped = false;
                    await Task.Run(() =>
                    {
                        // Unzips into the shared decompression folder. A false result ends the
                        // update with the finish button hidden.
                        unzipped = ZipUtil.UnZip(filePath, decompressionPath);
                        App.Log.Debug("启动解压程序完成:" + filePath);
                    });
                    if (!unzipped)
                    {
                        ShowStartMain = false;
                        return;
                    }
                    var file = new FileInfo(filePath);
                    // Strips the extension from the package name. For example, "a.zip" gives "a",
                    // so UpdateService reads update_strategy.yaml from decompressionPath\a.
                    var name = file.Name.Substring(0, file.Name.IndexOf(file.Extension));
                    string updateTempPath = Path.Combine(decompressionPath, name);
                    // Applies the strategy to the configured roots. The result decides whether the
                    // finish button is shown.
                    bool handelResult = new UpdateService().ExecuteUpdate(updateTempPath, UpdateConfigHelper.UpdateConfig.ApplicationRootDirectory, UpdateConfigHelper.UpdateConfig.LocalizationRootDirectory);
                    // "更新完成" is shown first. On failure it is replaced by the recovery message.
                    ChangeDescMessage(new KeyValuePair<bool, string>(false, "更新完成"));
                    ShowStartMain = handelResult;
                    // On failure the backups are copied back; on success the stored current
                    // version is updated.
                    if (!handelResult)
                    {
                        await Task.Run(() =>
                        {
                            ChangeDescMessage(new KeyValuePair<bool, string>(false, "升级失败！文件恢复中..."));
                        });
                        FileRecovery();
                    }
                    else
                        UpdateConfigHelper.ChangeCurrVersion();
                    break;
                case UpdateType.Package:
                    App.Log.Debug("启动安装程序:" + filePath);
                    // A full package runs as an installer, and the updater shuts down right after
                    // starting it.
                    ProcessUtil.ExecuteCmd(filePath, "");
                    App.Log.Debug("启动安装程序完成:" + filePath);
                    App.GetCurrentApp().ApplicationShutdown();
                    break;
                case UpdateType.None:
                // Both None and any unmatched type only report that there is nothing to update.
                default:
                    DescMessage = "未查询到需更新内容！";
                    ProgressMax = 0;
                    break;
            }
        }

        /// <summary>
        /// 文件备份
        /// </summary>
        /// <returns></returns>
        private bool AddFileBackup()
        {
            try
            {
                // Passes any earlier backup folders to FileUtil.DeleteFile before fresh ones are
                // created.
                if (Directory.Exists(applicationRootDirectory_temp))
                {
                    FileUtil.DeleteFile(applicationRootDirectory_temp);
                }
                if (Directory.Exists(localizationRootDirectory_temp))
                {
                    FileUtil.DeleteFile(localizationRootDirectory_temp);
                }
                Directory.CreateDirectory(applicationRootDirectory_temp);
                Directory.CreateDirectory(localizationRootDirectory_temp);
                // Copies both live roots into the backup folders that FileRecovery later copies
                // back.
                FileUtil.CopyFile(UpdateConfigHelper.UpdateConfig.ApplicationRootDirectory, applicationRootDirectory_temp);
                FileUtil.CopyFile(UpdateConfigHelper.UpdateConfig.LocalizationRootDirectory, localizationRootDirectory_temp);

            }
            catch (Exception e)
            {
                // On error both backup folders are removed and false is returned, which stops the
                // difference update.
                FileUtil.DeleteFile(localizationRootDirectory_temp);
                FileUtil.DeleteFile(applicationRootDirectory_temp);
                App.Log.Error("文件备份错误：" + e.Message, e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 文件恢复
        /// </summary>
        private void FileRecovery()
        {
            try
            {
                // Copies the backups back over both roots. If this fails, the user is told to
                // reinstall from the full package.
                FileUtil.CopyFile(applicationRootDirectory_temp, UpdateConfigHelper.UpdateConfig.ApplicationRootDirectory);
                FileUtil.CopyFile(localizationRootDirectory_temp, UpdateConfigHelper.UpdateConfig.LocalizationRootDirectory);
            }
            catch (Exception e)
            {
                ChangeDescMessage(new KeyValuePair<bool, string>(false, "系统更新失败，请前往官网下载最新安装包进行安装！"));
                App.Log.Error("文件恢复失败：" + e.Message, e);
            }
        }
    }
}
