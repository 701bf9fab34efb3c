/*
 * Applies an unpacked difference update. It reads the file entries from update_strategy.yaml in
 * the unpacked directory and splits them by timing into Before, Normal and After groups. It then
 * processes the groups in that order and stops at the first group that fails. Each entry is
 * copied, deleted or run, with its target resolved against the application or localization root.
 * Progress is counted across all groups against the total entry count and sent through the
 * MvvmLight messenger. ExecuteUpdate does not reset the counters, and MainViewModel creates a new
 * instance for each update.
 */
using System;
using System.Collections.Generic;
using JalleRen.Update.Core.Helpers;
using JalleRen.Update.Enums;
using JalleRen.Update.Model;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using System.Runtime.CompilerServices;

namespace JalleRen.Update.Service
{
    public class UpdateService
    {
        /// <summary>
        /// The strategy list is read from the top of the unpacked directory, not from a subfolder.
        /// </summary>
        private const string UpdateStrategyFileName = "update_strategy.yaml";

        private string UnzippedTempDirectory;  // 更新文件临时路径
        private string ApplicationRootDirectory;  // 应用程序根路径
        private string LocalizationRootDirectory;  // 资源根路径

        /// <summary>
        /// This counter keeps growing across the Before, Normal and After batches, so the progress
        /// bar keeps rising between groups instead of restarting at zero.
        /// </summary>
        private int updatedFileCount;  // 累计已更新文件数
        private int totalFileCount;  // 需要更新文件总数

        /// <summary>
        /// 执行更新并返回成功或失败
        /// </summary>
        /// <param name="tempDirectory">更新包的临时目录</param>
        /// <param name="appDirectory">需要更新的应用程序目录</param>
        /// <param name="localizationDirectory">需要更新的资源目录</param>
        /// <returns></returns>
        public bool ExecuteUpdate(string tempDirectory, string appDirectory, string localizationDirectory)
        {
            // A blank application root falls back to the updater's own executable directory. The
            // localization root has no such fallback.
            if (string.IsNullOrWhiteSpace(appDirectory))
                appDirectory = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            ApplicationRootDirectory = appDirectory;
            LocalizationRootDirectory = localizationDirectory;
            UnzippedTempDirectory = tempDirectory;

            // 读取更新文件信息列表
            List<FileUpdateInfo> allNeedUpdateFiles = YamlFileHelper.ReadYamlFile<List<FileUpdateInfo>>(System.IO.Path.Combine(UnzippedTempDirectory, UpdateStrategyFileName));
            // The total is fixed before the entries are split, so percentages cover all three
            // groups together.
            totalFileCount = allNeedUpdateFiles.Count;

            var beforeNeedUpdateFiles = new List<FileUpdateInfo>();
            var normalNeedUpdateFiles = new List<FileUpdateInfo>();
            var afterNeedUpdateFiles = new List<FileUpdateInfo>();

            // Entries keep their order from the YAML list within each timing group.
            foreach (var file in allNeedUpdateFiles)
            {
                switch (file.ExecuteTiming)
                {
                    case ExecuteTiming.Before:
                        beforeNeedUpdateFiles.Add(file);
                        break;
                    case ExecuteTiming.Normal:
                        normalNeedUpdateFiles.Add(file);
                        break;
                    case ExecuteTiming.After:
                        afterNeedUpdateFiles.Add(file);
                        break;
                }
            }

            // 先批量处理需要前置执行的文件
            if (!BatchUpdateItems(beforeNeedUpdateFiles))
                return false;
            // 再批量处理常态下执行的文件
            if (!BatchUpdateItems(normalNeedUpdateFiles))
                return false;
            // 再批量处理后置执行的文件
            return BatchUpdateItems(afterNeedUpdateFiles);
        }

        /// <summary>
        /// 批量处理文件
        /// </summary>
        /// <param name="files"></param>
        /// <returns>返回批量处理是否成功</returns>
        private bool BatchUpdateItems(List<FileUpdateInfo> files)
        {
            try
            {
                // ForEach stops at the first exception, so later entries in the group are skipped.
                // Entries already handled stay changed.
                files.ForEach(i =>
                {
                    UpdateItem(i);
                    updatedFileCount++;
                    // Multiplying by 1.0 forces floating division. For example, 3 of 8 files gives
                    // 0.375 × 100 = 37.5. An empty group never reaches this line, so a zero total
                    // cannot be divided by.
                    var progress = Math.Round((1.0 * updatedFileCount / totalFileCount) * 100, 2);
                    // MainViewModel.ChangeProgressMessage handles this key: it sets the bar range
                    // to 0–100 and shows the text.
                    Messenger.Default.Send(new KeyValuePair<double, string>(progress, "正在替换：" + i.FileName), "ChangeProgressMessage");
                });
                return true;
            }
            catch (Exception ex)
            {
                App.Log.Error($"更新{ex.Message}文件错误", ex);
                // A pair whose Key is false makes MainViewModel hide the progress bar while it
                // shows the error.
                Messenger.Default.Send(new KeyValuePair<bool, string>(false, $"更新{ex.Message}文件错误"), "ChangeDescMessage");
                return false;
            }

        }

        /// <summary>
        /// 处理单个文件
        /// </summary>
        /// <param name="file"></param>
        private void UpdateItem(FileUpdateInfo file)
        {
            // The source is the entry's file name relative to the unpacked directory. The
            // destination depends on the owner type.
            string sourcePath = System.IO.Path.Combine(UnzippedTempDirectory, file.FileName), destPath = GetDestinationAbsolutePath(file);

            // The destination is empty when the owner is neither Application nor Localization. The
            // throw makes the whole batch return false.
            if (string.IsNullOrEmpty(destPath))
                throw new ArgumentException("参数错误，生成的目标路径为空");

            switch (file.OperateType)
            {
                // Add and Update are handled the same way: the package file is copied over the
                // destination.
                case OperateType.Add:
                case OperateType.Update:
                    FileUtil.CopyFile(sourcePath, destPath);
                    break;
                // Remove uses only the destination, and sourcePath is ignored.
                case OperateType.Remove:
                    FileUtil.DeleteFile(destPath);
                    break;
                case OperateType.Run:
                    // A dash is added when the arguments lack one. For example, "tool.exe" with
                    // StartArgs "q" becomes "tool.exe -q", while "-q" stays as given.
                    var commandText = string.IsNullOrEmpty(file.StartArgs) ? sourcePath : $"{sourcePath} {(file.StartArgs.StartsWith("-") ? "" : "-")}{file.StartArgs}";
                    ProcessUtil.ExecuteCmd("cmd.exe", commandText);
                    break;
            }
        }

        /// <summary>
        /// 获得文件目录地址
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private string GetDestinationAbsolutePath(FileUpdateInfo files)
        {
            var fileAbsolutePath = string.Empty;
            // If DestinationRelativePath is rooted, Path.Combine returns it unchanged and the
            // chosen root is ignored.
            switch (files.FileOwner)
            {
                case FileOwnerType.Application:
                    fileAbsolutePath = System.IO.Path.Combine(ApplicationRootDirectory, files.DestinationRelativePath);
                    break;
                case FileOwnerType.Localization:
                    fileAbsolutePath = System.IO.Path.Combine(LocalizationRootDirectory, files.DestinationRelativePath);
                    break;
            }
            return fileAbsolutePath;
        }

    }
}
