/*
 * Applies an unzipped difference update to the local folders. ExecuteUpdate stores the three
 * folders in fields, loads the YAML strategy list from the unzipped folder and splits it by
 * timing. It then runs the before, normal and after batches in that order. Each file goes through
 * UpdateItem, which gets its target from GetDestinationAbsolutePath and copies, deletes or runs
 * it. Progress is counted across all batches in one pair of fields and sent as
 * "ChangeProgressMessage" after every file, so one instance serves one update run.
 */
using Lecture.Update.Core.Helpers;
using Lecture.Update.Enums;
using Lecture.Update.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace Lecture.Update.Service
{
    /// <summary>
    /// 本地更新类。
    /// </summary>
    public class UpdateService
    {
        /// <summary>
        /// 更新策略文件名称。
        /// </summary>
        private const string UpdateStrategyFileName = "update_strategy.yaml";

        /// <summary>
        /// 解压缩后的临时目录。
        /// </summary>
        private string UnzippedTempDirectory;

        /// <summary>
        /// 应用程序根目录。
        /// </summary>
        private string ApplicationRootDirectory;

        /// <summary>
        /// 本地化资源程序根目录。
        /// </summary>
        private string LocalizationRootDirectory;

        /// <summary>
        /// 已更新的进度。
        /// </summary>
        private int updatedFileCount;

        /// <summary>
        /// 需要更新的文件数量。
        /// </summary>
        private int totalFileCount;


        /// <summary>
        /// 执行更新。
        /// </summary>
        /// <param name="tempDirectory"></param>
        /// <param name="appDirectory"></param>
        /// <param name="localizationDirectory"></param>
        /// <returns>true，成功；false，失败。</returns>
        public bool ExecuteUpdate(string tempDirectory, string appDirectory, string localizationDirectory)
        {
            // Records the temp, application and localization folders this run will use.
            App.Log.Error("tempDirectory:" + tempDirectory + "，appDirectory:" + appDirectory + "，localizationDirectory:" + localizationDirectory);
            if (string.IsNullOrWhiteSpace(appDirectory))
            {
                // With no application folder given, the updater's own executable folder is used as
                // the root.
                appDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            }
            this.ApplicationRootDirectory = appDirectory;
            LocalizationRootDirectory = localizationDirectory;
            this.UnzippedTempDirectory = tempDirectory;

            var path = Path.Combine(UnzippedTempDirectory, UpdateStrategyFileName);
            // The strategy file must sit directly in the unzipped folder, and every source file
            // name is resolved against that same folder.
            var files = YamlFileHelper.ReadYamlFile<List<FileUpdateInfo>>(path);

            // The total includes every entry read, so the percentage divides by the full list
            // length.
            this.totalFileCount = files.Count;
            List<FileUpdateInfo> userUpdates = new List<FileUpdateInfo>();
            List<FileUpdateInfo> normals = new List<FileUpdateInfo>();
            List<FileUpdateInfo> available = new List<FileUpdateInfo>();
            // Entries whose timing is not Before, Normal or After match no case and are never run.
            foreach (var item in files)
            {
                switch (item.ExecuteTiming)
                {
                    case ExecuteTiming.Before:
                        userUpdates.Add(item);
                        break;
                    case ExecuteTiming.Normal:
                        normals.Add(item);
                        break;
                    case ExecuteTiming.After:
                        available.Add(item);
                        break;
                }
            }

            // A failed batch stops the run, so later batches are not applied. Files already
            // changed by earlier batches stay changed.
            if (!BatchUpdateItems(userUpdates))
            {
                return false;
            }
            if (!BatchUpdateItems(normals))
            {
                return false;
            }
            return BatchUpdateItems(available);
        }

        /// <summary>
        /// 批量更新文件。
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private bool BatchUpdateItems(List<FileUpdateInfo> files)
        {
            try
            {
                // The first exception ends the whole batch; the remaining files in that list are
                // skipped.
                files.ForEach(i =>
                {
                    UpdateItem(i);
                    this.updatedFileCount++;
                    // The count carries over between batches. For example, 3 files done out of 8
                    // gives 37.5, and 1 of 3 rounds to 33.33.
                    var progress = Math.Round(((updatedFileCount * 100.0 / totalFileCount)), 2);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new KeyValuePair<double, string>(progress, "正在替换：" + i.FileName), "ChangeProgressMessage");
                });
                return true;
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user through "ChangeDescMessage" with the
                // progress bar hidden, and false tells ExecuteUpdate to stop.
                App.Log.Error("更新" + ex.Message + "文件错误", ex);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new KeyValuePair<bool, string>(false, "更新" + ex.Message + "文件错误"), "ChangeDescMessage");
                return false;
            }
        }

        /// <summary>
        /// 更新指定的文件。
        /// </summary>
        /// <param name="file"></param>
        private void UpdateItem(FileUpdateInfo file)
        {
            // The source is always the entry's name inside the unzipped folder, even for Remove,
            // where it is not used.
            string srcFileAbsPath = Path.Combine(this.UnzippedTempDirectory, file.FileName);
            string destFileAbstPath = GetDestinationAbsolutePath(file);
            // An owner type that yields no target raises an error here, which BatchUpdateItems
            // turns into a failed batch.
            if (string.IsNullOrEmpty(destFileAbstPath))
            {
                throw new ArgumentException("参数错误，生成的目标路径为空");
            }
            switch (file.OperateType)
            {
                case OperateType.Add:
                case OperateType.Update:
                    FileUtil.CopyFile(srcFileAbsPath, destFileAbstPath);
                    break;
                case OperateType.Remove:
                    FileUtil.DeleteFile(destFileAbstPath);
                    break;
                case OperateType.Run:
                    // Arguments are the source path plus StartArgs, with a dash added when none is
                    // present. For example, "silent" becomes "<src> -silent", while "--x" is kept
                    // as is.
                    string args = string.IsNullOrEmpty(file.StartArgs) ? srcFileAbsPath : srcFileAbsPath + " " + (file.StartArgs.StartsWith("-") ? "" : "-") + file.StartArgs;
                    // Run entries are launched through cmd.exe with the built argument string.
                    // Operate types other than the four listed do nothing.
                    ProcessUtil.ExecuteCmd("cmd.exe", args);
                    break;
            }
        }

        /// <summary>
        /// 获取目标文件的绝对路径。
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private string GetDestinationAbsolutePath(FileUpdateInfo files)
        {
            string destinationAbsPath = string.Empty;
            // Normal files go under the application root and Localization files under the
            // localization root. Any other owner leaves the path empty.
            switch (files.FileOwner)
            {
                case FileOwnerType.Normal:
                    destinationAbsPath = Path.Combine(this.ApplicationRootDirectory, files.DestinationRelativePath);
                    break;
                case FileOwnerType.Localization:
                    destinationAbsPath = Path.Combine(this.LocalizationRootDirectory, files.DestinationRelativePath);
                    break;
                default:
                    break;
            }
            return destinationAbsPath;
        }
    }
}
