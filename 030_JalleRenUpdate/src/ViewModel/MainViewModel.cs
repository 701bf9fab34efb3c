/*
 * Drives the updater window. On "MainWindow_Init" it kills the running processes returned by
 * ProcessUtil.QueryRunProcess, and on "KillProcessesEnd" it starts the version check. On
 * "DownloadComplete" it either launches a full installer and shuts down, or backs up, unpacks and
 * applies a difference package. Status text and progress bar values are bound properties fed by
 * "ChangeDescMessage" and "ChangeProgressMessage" messages from the services. Without an update
 * config the constructor registers no handlers, so the window only shows a notice. The application
 * and localization roots are backed up to folders under %TEMP% and copied back if applying fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalleRen.Update.Core.API;
using JalleRen.Update.Core.Helpers;
using JalleRen.Update.Enums;
using JalleRen.Update.Service;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Application = System.Windows.Application;

namespace JalleRen.Update.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        #region 字段
        private string descMessage = "读取配置信息中......";
        private double progressVal;
        private double progressMin;
        private double progressMax;
        /// <summary>
        /// ChangeDescMessage sets this from each message's Key, so error messages (Key false) hide
        /// the bar.
        /// </summary>
        private bool progressDisplay;
        /// <summary>
        /// This defaults to true, so the main application is launched on completion unless the user
        /// clears it.
        /// </summary>
        private bool startMainApp;
        private bool showStartMain;
        /// <summary>
        /// The backup folder for the application root sits under %TEMP%. It is refilled by
        /// AddFileBackup on each difference update.
        /// </summary>
        private string applicationRootDirectory_temp;
        private string localizationRootDirectory_temp;
        /// <summary>
        /// This field is static, so every instance unpacks to the same folder. It is set only when
        /// a config exists.
        /// </summary>
        private static string decompressionPath;
        #endregion

        #region 属性

        public string DescMessage
        {
            get => descMessage;
            set
            {
                descMessage = value;
                RaisePropertyChanged(() => DescMessage);
            }
        }

        public double ProgressVal
        {
            get => progressVal;
            set
            {
                progressVal = value;
                RaisePropertyChanged(() => ProgressVal);
            }
        }

        public double ProgressMin
        {
            get => progressMin;
            set
            {
                progressMin = value;
                RaisePropertyChanged(() => ProgressMin);
            }
        }

        public double ProgressMax
        {
            get => progressMax;
            set
            {
                progressMax = value;
                RaisePropertyChanged(() => ProgressMax);
            }
        }

        public bool ProgressDisplay
        {
            get => progressDisplay;
            set
            {
                progressDisplay = value;
                RaisePropertyChanged(() => ProgressDisplay);
            }
        }

        public bool StartMainApp
        {
            get => startMainApp;
            set
            {
                startMainApp = value;
                RaisePropertyChanged(() => StartMainApp);
            }
        }

        public bool ShowStartMain
        {
            get => showStartMain;
            set
            {
                showStartMain = value;
                RaisePropertyChanged(() => ShowStartMain);
            }
        }

        private ObservableCollection<Process> processes;

        public ObservableCollection<Process> Processes
        {
            get => processes;
            set
            {
                processes = value;
                RaisePropertyChanged(() => Processes);
            }
        }


        private RelayCommand btnCompleteCommand;
        /// <summary>
        /// The command is created lazily on first binding and reused after that.
        /// </summary>
        public RelayCommand BtnCompleteCommand
        {
            get
            {
                if (btnCompleteCommand == null)
                    btnCompleteCommand = new RelayCommand(BtnCompleteAction);
                return btnCompleteCommand;
            }
            set => btnCompleteCommand = value;
        }

        /// <summary>
        /// 更新完成，启动主应用程序
        /// </summary>
        private void BtnCompleteAction()
        {
            App.Log.Info($"是否启动主应用{StartMainApp}");
            if (StartMainApp)
            {
                var mainAppDto = UpdateConfigHelper.UpdateConfig.MainApp;
                // The main application's path is resolved against the updater's executable
                // directory, not against the configured ApplicationRootDirectory.
                var appPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), mainAppDto.Path);
                ProcessUtil.ExecuteCmd(appPath, mainAppDto.StartupParmas);
            }
            // "StopDownload" is sent whether or not the main application was launched.
            Messenger.Default.Send(string.Empty, "StopDownload");
        }

        private RelayCommand btnOkCommand;
        public RelayCommand BtnOkCommand
        {
            get
            {
                if (btnOkCommand == null)
                    btnOkCommand = new RelayCommand(BtnOkAction);
                return btnOkCommand;
            }
            set => btnOkCommand = value;
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        private void BtnOkAction()
        {
            // The window switches to the loading state before the download is queued. The
            // download's lock keeps it from overlapping another one already running.
            var operationType = OperationType.LoadingUpgrade;
            Messenger.Default.Send(operationType, "ChangeOperationType");
            ThreadPool.QueueUserWorkItem(_ => UpgradeService.DownloadFileAsync());
        }
        #endregion

        public MainViewModel()
        {
            ProgressVal = ProgressMin = ProgressMax = 0;
            // ShowStartMain stays false until a difference update succeeds.
            ProgressDisplay = ShowStartMain = false;
            // The main application starts by default.
            StartMainApp = true;

            var temp = Environment.GetEnvironmentVariable("TEMP");
            applicationRootDirectory_temp = System.IO.Path.Combine(temp, "ApplicationRoot");
            localizationRootDirectory_temp = System.IO.Path.Combine(temp, "LocalizationRoot");
            // Returning before any Register call leaves the window with no message handlers, so
            // nothing further runs.
            if (!UpdateConfigHelper.IsExistConfig)
            {
                ProgressMax = 0;
                DescMessage = "未能获取到相关更新配置信息！";
                return;
            }

            // Each package is unpacked here, into a subfolder named after the package.
            decompressionPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\JalleRenUpdate\\UnzipFile\\";
            if (!System.IO.Directory.Exists(decompressionPath))
                System.IO.Directory.CreateDirectory(decompressionPath);

            //处理检查更新及下载
            Messenger.Default.Register<string>(this, "MainWindow_Init", InitData);

            // The update check starts only after every listed process has been killed.
            Messenger.Default.Register<string>(this, "KillProcessesEnd", ExecuteUpdate);

            Messenger.Default.Register<KeyValuePair<bool, string>>(this, "ChangeDescMessage", ChangeDescMessage);

            Messenger.Default.Register<string>(this, "DownloadComplete", DownloadComplete);

            Messenger.Default.Register<KeyValuePair<double, string>>(this, "ChangeProgressMessage", ChangeProgressMessage);
        }

        private async void InitData(string obj)
        {
            // This clears any earlier result so the new check reads a fresh App.UpdateInfo.
            App.UpdateInfo = null;
            var systemProcessDtos = ProcessUtil.QueryRunProcess();
            if (systemProcessDtos.Any())
                DescMessage = "存在未结束进程，结束中......";
            Processes = new ObservableCollection<Process>(systemProcessDtos);
            // The bar counts processes here. For example, 3 processes give a range of 0–3.
            ProgressMax = systemProcessDtos.Count;
            // Killing and waiting run off the UI thread so the window stays responsive.
            await Task.Run(() => KillProcesses());
        }

        /// <summary>
        /// 处理更新
        /// </summary>
        private async void KillProcesses()
        {
            // The bound collection is changed only inside Dispatcher.Invoke on the UI thread. This
            // loop only reads it from the worker.
            while (Processes.Any())
            {
                var process = Processes.First();
                // Invoke is synchronous, so the process is already removed and signalled when
                // WaitForExit runs.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DescMessage = "结束" + process.ProcessName + "进程中....";
                    Processes.Remove(process);
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception ex)
                    {
                        App.Log.Error("结束进程失败：" + ex.Message, ex);
                    }
                    // Assigning the property to itself raises PropertyChanged for Processes.
                    Processes = Processes;
                });
                // If Kill failed, this waits until the process ends on its own.
                process.WaitForExit();
                // For example, with 3 processes, after the first one exits Count is 2 and
                // ProgressVal becomes 1.
                ProgressVal = ProgressMax - Processes.Count;
            }
            DescMessage = "相关进程结束完毕......";
            // Setting ProgressMax to 0 resets the bar before the version check sends percentages.
            ProgressMax = 0;
            Messenger.Default.Send(string.Empty, "KillProcessesEnd");
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteUpdate(string obj)
        {
            DescMessage = "获取更新信息......";
            // The call is not awaited. Its outcome arrives only through messenger messages.
            UpgradeService.ExecuteAsync();
        }

        private void ChangeDescMessage(KeyValuePair<bool, string> val)
        {
            ProgressDisplay = val.Key;
            DescMessage = val.Value;
        }

        private void ChangeProgressMessage(KeyValuePair<double, string> obj)
        {
            // Every progress message sets the range to 0–100, so Key is always read as a
            // percentage.
            ProgressMax = 100;
            ProgressVal = obj.Key;
            ChangeDescMessage(new KeyValuePair<bool, string>(true, obj.Value));
        }

        /// <summary>
        /// 备份并解压文件
        /// </summary>
        /// <param name="filePath"></param>
        private async void DownloadComplete(string filePath)
        {
            // A null UpdateInfo falls to the default branch.
            switch (App.UpdateInfo?.ClientUpdateType)
            {
                case UpdateType.Package:
                    // The version record is updated before the installer starts. The updater then
                    // shuts down without waiting for the installer.
                    UpdateConfigHelper.ChangeCurrVersion();
                    App.Log.Debug("启动安装程序:" + filePath);
                    ProcessUtil.ExecuteCmd(filePath);
                    App.Log.Debug("启动安装程序完成:" + filePath);
                    App.GetCurrentApp().ApplicationShutdown();
                    break;
                case UpdateType.Difference:
                    App.Log.Debug("启动解压程序:" + filePath);
                    if (!System.IO.File.Exists(filePath))
                    {
                        ChangeDescMessage(new KeyValuePair<bool, string>(false, "未能查询到相关解压文件"));
                        ShowStartMain = false;
                        return;
                    }

                    await Task.Run(() =>
                    {
                        ChangeDescMessage(new KeyValuePair<bool, string>(false, "文件备份中..."));
                    });
                    // The backup must succeed before anything is unpacked, because FileRecovery
                    // depends on it.
                    if (!AddFileBackup())
                    {
                        ChangeDescMessage(new KeyValuePair<bool, string>(false, "备份文件失败"));
                        ShowStartMain = false;
                        return;
                    }

                    //解压文件

                    await Task.Run(() =>
                    {
                        ZipUtil.UnZip(filePath, decompressionPath);
                        App.Log.Debug("启动解压程序完成:" + filePath);
                    });

                    var fileInfo = new System.IO.FileInfo(filePath);
                    // Strips the extension to name the unpacked folder. For example, "app_2.0.zip"
                    // has Extension ".zip" at index 7, giving "app_2.0". The package is expected
                    // to unpack into a folder with that name.
                    var fileName = fileInfo.Name.Substring(0, fileInfo.Name.IndexOf(fileInfo.Extension));
                    //初始化文件处理
                    var isCompleteUpdate = new UpdateService().ExecuteUpdate(System.IO.Path.Combine(decompressionPath, fileName), UpdateConfigHelper.UpdateConfig.ApplicationRootDirectory,
                        UpdateConfigHelper.UpdateConfig.LocalizationRootDirectory);

                    // The completion text is shown before the result is checked, and it is
                    // replaced below if applying failed.
                    ChangeDescMessage(new KeyValuePair<bool, string>(false, "更新完成"));
                    // The start-main option is shown only after a successful update.
                    ShowStartMain = isCompleteUpdate;
                    if (!isCompleteUpdate)
                    {
                        await Task.Run(() =>
                        {
                            ChangeDescMessage(new KeyValuePair<bool, string>(false, "升级失败！文件恢复中..."));
                        });
                        // Restoring copies the backups over both roots. This runs only after a
                        // failed apply.
                        FileRecovery();
                        return;
                    }

                    // The version is recorded only after the update has been applied successfully.
                    UpdateConfigHelper.ChangeCurrVersion();
                    break;
                default:
                    // The default branch covers a missing update record and any other update type.
                    DescMessage = "未查询到需更新内容！";
                    ProgressMax = 0;
                    break;
            }
        }


        /// <summary>
        /// 添加文件备份
        /// </summary>
        private bool AddFileBackup()
        {
            try
            {
                // Old backups are passed to FileUtil.DeleteFile before both folders are recreated
                // and the two roots are copied in.
                if (System.IO.Directory.Exists(applicationRootDirectory_temp))
                    FileUtil.DeleteFile(applicationRootDirectory_temp);
                if (System.IO.Directory.Exists(localizationRootDirectory_temp))
                    FileUtil.DeleteFile(localizationRootDirectory_temp);
                System.IO.Directory.CreateDirectory(applicationRootDirectory_temp);
                System.IO.Directory.CreateDirectory(localizationRootDirectory_temp);
                FileUtil.CopyFile(UpdateConfigHelper.UpdateConfig.ApplicationRootDirectory, applicationRootDirectory_temp);
                FileUtil.CopyFile(UpdateConfigHelper.UpdateConfig.LocalizationRootDirectory, localizationRootDirectory_temp);
            }
            catch (Exception ex)
            {
                // A failed backup discards both partial copies. Returning false stops the update
                // before anything is unpacked.
                FileUtil.DeleteFile(localizationRootDirectory_temp);
                FileUtil.DeleteFile(applicationRootDirectory_temp);
                App.Log.Error("文件备份错误：" + ex.Message, ex);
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
                //还原文件
                FileUtil.CopyFile(applicationRootDirectory_temp, UpdateConfigHelper.UpdateConfig.ApplicationRootDirectory);
                // The localization root is restored only if restoring the application root
                // succeeded. Any failure tells the user to reinstall.
                FileUtil.CopyFile(localizationRootDirectory_temp, UpdateConfigHelper.UpdateConfig.LocalizationRootDirectory);
            }
            catch (Exception ex)
            {
                ChangeDescMessage(new KeyValuePair<bool, string>(false, "系统更新失败，请前往官网下载最新安装包进行安装！"));
                App.Log.Error("文件恢复失败：" + ex.Message, ex);
            }
        }
    }
}
