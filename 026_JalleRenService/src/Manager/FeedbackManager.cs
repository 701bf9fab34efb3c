/*
 * Collects today's diagnostic files into a zip, uploads it to object storage, and on success posts
 * the file's URL to the feedback API. Progress goes through one callback: Packaging while zipping,
 * Uploading while sending, and finally Success or Fail.
 */
using JalleRen.ApiHub;
using JalleRen.Core;
using JalleRen.Core.Exceptions;
using JalleRen.Core.Helpers;
using JalleRen.Core.Util;
using JalleRen.Model.Curriculum;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing;
using JalleRen.Model;
using JalleRen.Repository.File;
using JalleRen.Service.DAO;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace JalleRen.Service.Manager
{
    public class FeedbackManager
    {
        /// <summary>
        /// Folder names under the log root; the server folder also receives the zip.
        /// </summary>
        const string ServerLogName = "JalleRenServer_logs";
        const string LauncherLogName = "AlneTro_logs";

        /// <summary>
        /// 上报日志
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="progress"></param>
        public static async Task InvokeLogFeedbackAsync(int userId, Action<FeedbackStatus, string, double> progress = null)
        {
            //打包日志文件
            var logPath = PackageLogFiles((n, p) =>
            {
                progress?.Invoke(FeedbackStatus.Packaging, n, p);
            });

            //上传日志文件
            var path = await UploadFileTaskAsync(logPath, p =>
            {
                progress?.Invoke(FeedbackStatus.Uploading, logPath, p);
            });

            // A null or empty path from the upload counts as failure. Progress then gets Fail with
            // 0; otherwise it gets Success with 1.
            var success = !string.IsNullOrEmpty(path);
            progress?.Invoke(success ? FeedbackStatus.Success : FeedbackStatus.Fail, "", success ? 1 : 0);
            if (success)
            {
                //调用服务端接口
                var url = JalleRenUrl.ApiUrl + "/ibook/" + path;
                await GetJalleRenApiClient().FeedBackApi.PostFeedbackAsync(userId, 7, 603, url, 1);
                // The zip is deleted only after a successful upload and post; after a failure it
                // stays in the server log folder.
                File.Delete(logPath);
            }
        }

        /// <summary>
        /// 将日志打包为zip,用于上报日志
        /// </summary>
        /// <returns></returns>
        private static string PackageLogFiles(Action<string, double> progress = null)
        {
            var logFiles = new List<string>();

            //教师端服务器日志
            var date = DateTime.Now.ToString("yyyyMMdd");
            // Directory.GetFiles throws when today's server log folder does not exist, which ends
            // the feedback call before anything is uploaded.
            var serverLogFiles = Directory.GetFiles(Path.Combine(JalleRenPath.LogFileFolder, ServerLogName, $"JalleRenServer_{date}"));
            logFiles.AddRange(serverLogFiles);

            //启动器日志
            var launcherLogFile = Path.Combine(JalleRenPath.LogFileFolder, LauncherLogName, $"AlneTro_{date}.log");
            // The launcher log, flyover folder and dump file paths are added whether or not they
            // exist, and ZipHelper receives them as given.
            logFiles.Add(launcherLogFile);

            //教师端接收日志目录
            var flyoverFilePath = Path.Combine(JalleRenPath.CurrentUserDocumentFolder, "flyover", DateTime.Now.ToString("yyyy-MM-dd"));
            logFiles.Add(flyoverFilePath);

            //崩溃应用转储文件
            var dumpFile = Path.Combine(JalleRenPath.LogFileFolder, "dump", "crash-dump.dmp");
            logFiles.Add(dumpFile);

            // The zip is named by the same yyyyMMdd date, so a second run on the same day targets
            // the same path.
            var logZipPath = Path.Combine(JalleRenPath.LogFileFolder, ServerLogName, $"{date}.zip");
            ZipHelper.ZipFiles(logFiles, logZipPath, progress);

            return logZipPath;
        }

        /// <summary>
        /// 上传文件至文件服务器
        /// </summary>
        /// <returns></returns>
        public static async Task<string> UploadFileTaskAsync(string filePath, Action<double> progress)
        {
           return await GetJalleRenApiClient().OssApi.UploadFileToOSSAsync(filePath, progress, true);
        }
       

        private static ApiClient GetJalleRenApiClient()
        {
            return ApiClientFactory.BuildApiClient(ClientType.Jalleren).Default;
        }
    }
}
