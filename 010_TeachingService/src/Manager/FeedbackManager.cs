/*
 * Zips today's log files and a crash dump, uploads the zip, and on success posts a feedback record
 * that points at the uploaded file, then deletes the local zip. One callback reports progress as a
 * status, a name and a fraction: first packaging with each name from `ZipHelper`, then uploading
 * with the zip path, then a final `Success` (1) or `Fail` (0).
 */
namespace Teaching.Service.Manager
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Teaching.ApiHub;
    using Teaching.Core;
    using Teaching.Core.Helpers;
    using Teaching.Repository.File;
    using Teaching.Core.Util;

    public class FeedbackManager
    {
        private const string ServerLogName = "JalleRenServer_logs";
        private const string LauncherLogName = "AlneTro_logs";

        public static async Task InvokeLogFeedbackAsync(int userId, Action<FeedbackStatus, string, double> progress = null)
        {
            string logPath = PackageLogFiles((n, p) =>
            {
                progress?.Invoke(FeedbackStatus.Packaging, n, p);
            });

            string result = await UploadFileTaskAsync(logPath, p =>
            {
                progress?.Invoke(FeedbackStatus.Uploading, logPath, p);
            });

            // A null or empty upload result counts as failure; in that case no feedback is posted
            // and the zip stays on disk.
            bool success = !string.IsNullOrEmpty(result);
            progress?.Invoke(success ? FeedbackStatus.Success : FeedbackStatus.Fail, "", success ? 1 : 0);

            if (success)
            {
                // The feedback link is the API base URL, then "/ibook/", then the value returned
                // by the upload.
                string logUrl = JalleRenUrl.ApiUrl + "/ibook/" + result;
                await GetJalleRenApiClient().FeedBackApi.PostFeedbackAsync(userId, 7, 603, logUrl, 1);
                // The zip is deleted only after the feedback post has completed.
                File.Delete(logPath);
            }
        }

        /// <summary>
        /// 打包日志文件
        /// </summary>
        /// <returns></returns>
        private static string PackageLogFiles(Action<string, double> progress = null)
        {
            var today = DateTime.Now.ToString("yyyyMMdd");

            List<string> logDatapath = new List<string>();

            //后端日志
            var serverLogFiles = Directory.GetFiles(Path.Combine(JalleRenPath.LogFileFolder, ServerLogName, "JalleRenServer_" + today));
            // The server folder is expanded file by file with `Directory.GetFiles`, which throws
            // if today's folder does not exist. The launcher log, tablet folder and dump are added
            // as paths whether or not they exist, leaving those to `ZipHelper`.
            logDatapath.AddRange(serverLogFiles);

            //启动器日志
            var launcherLogFile = Path.Combine(JalleRenPath.LogFileFolder, LauncherLogName, "AlneTro_" + today + ".log");
            logDatapath.Add(launcherLogFile);

            //平板日志目录
            string myDocuments = FileUtil.MyDocuments;
            var flyoverDir = Path.Combine(myDocuments, "flyover", DateTime.Now.ToString("yyyy-MM-dd"));
            // The tablet folder is named with a dashed date, unlike the compact date used for the
            // other logs.
            logDatapath.Add(flyoverDir);

            //dump日志
            var dumpLogPath = Path.Combine(JalleRenPath.DumpDirectory, "crash-dump.dmp");
            logDatapath.Add(dumpLogPath);

            // The zip is named by date inside the server log root, so two runs on the same day
            // target the same file.
            var logPath = Path.Combine(JalleRenPath.LogFileFolder, ServerLogName, today + ".zip");

            ZipHelper.ZipFiles(logDatapath, logPath, progress);

            return logPath;
        }

        /// <summary>
        /// 上传文件任务
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static async Task<string> UploadFileTaskAsync(string filePath, Action<double> progress)
        {
            // Returns the value the caller appends to the feedback URL; an empty result means
            // failure to `InvokeLogFeedbackAsync`.
            return await GetJalleRenApiClient().OssApi.UploadFileToOSSAsync(filePath, progress, true);
        }

        /// <summary>
        /// 获取JalleRenApi客户端
        /// </summary>
        /// <returns></returns>
        private static ApiClient GetJalleRenApiClient()
        {
            return ApiClientFactory.BuildApiClient(ClientType.Teacher).Default;
        }
    }
}
