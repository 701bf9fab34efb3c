/*
 * Resolves and creates the folders and file paths the teaching client reads and writes. These are
 * a configurable document root, timestamped lesson work folders under it, a ".temp" folder, and
 * fixed folders under application data and the temp path. The root comes from the DOC_DIR setting;
 * when that is blank, a default is used and written back. CreateLoginedDirectory,
 * CreateOfflineDocumentDirectory or SetWorkDirectoryUseOfflineDocumentDirectory sets the shared
 * WorkPath that GetWorkDirectory, FailedUploadReportFolder and ClearWorkDirectory read, so one of
 * them must run first. Most getters create their folder on access, and the Obsolete members create
 * earlier locations only when asked.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Teaching.Core.Configuration;
using Teaching.Core.Helpers;
using Teaching.Core.Util;

namespace Teaching.Repository.File
{
    public static class JalleRenPath
    {
        public static readonly string TestingJsonName = "publishTesting.json";

        public static readonly string MobileClassReportJsonName = "classReport.json";

        /// <summary>
        /// Process-wide dynamic bag whose only member used here is WorkPath. An ExpandoObject has
        /// no member until one is assigned, so reading WorkPath before any method sets it throws a
        /// RuntimeBinderException.
        /// </summary>
        private static dynamic ExpandDict { get; set; } = new ExpandoObject();

        /// <summary>
        /// Holds the folder made by the last CreateOfflineDocumentDirectory call and stays null
        /// until that runs.
        /// </summary>
        private static string offlinePath;

        private static string DefaultDocumentDirectory
        {
            get
            {
                // Fallback root under My Documents, created on every read so GetDocumentDirectory
                // can return a folder that exists.
                var cacheDirectory = FileUtil.MyDocuments + @"\移动授课";
                Directory.CreateDirectory(cacheDirectory);
                return cacheDirectory;
            }
        }

        /// <summary>
        /// Ends with a separator, so GetNewestLogFile appends a subfolder name straight onto it.
        /// </summary>
        public static string LogFileFolder => FileUtil.TempFolder + "\\mivevo\\";

        public static string CefSharpCachePath => Path.GetTempPath() + "\\xkwcef3";

        public static string CefSharpLogFilePath => Path.GetTempPath() + "cefsharp-debug.log";

        /// <summary>
        /// 所有本地公共数据文件夹 Z:\Local\
        /// </summary>
        public static string EclassLocalDataDirectory => Path.Combine(FileUtil.PublicPath, "Eclass");

        /// <summary>
        /// 上传失败的报告文件夹
        /// </summary>
        public static string FailedUploadReportFolder
        {
            get
            {
                // Sits inside the current work folder, so it needs WorkPath set and moves whenever
                // a new work folder is created.
                var dir = GetWorkDirectory() + "/FailedReports";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                return dir;
            }
        }

        /// <summary>
        /// 上课资料按当前登录信息归类的文件夹,50G
        /// </summary>
        /// <returns></returns>
        public static string GetDocumentDirectory()
        {
            // A configured root is returned as stored and is not created here.
            var result = JalleRenConfiguration.JalleRenServer.GetStringValue("DOC_DIR");
            if (string.IsNullOrWhiteSpace(result))
            {
                result = DefaultDocumentDirectory;
                // Persisting the default means later calls read it from the settings instead of
                // falling back again.
                SetDocumentDirectory(result);
            }
            return result;
        }



        public static void SetDocumentDirectory(string directory)
        {
            JalleRenConfiguration.JalleRenServer.SetValue("DOC_DIR", directory);
        }

        /// <summary>
        /// 为当前登录信息创建新的课程工作路径,/教师名/年级-班级-科目
        /// </summary>
        public static void CreateLoginedDirectory(string teacherName,string gradeName,string className,string subjectName)
        {
            // The seconds-precision timestamp gives each call its own folder, e.g. root\T\G\C\S\
            // followed by 14 digits; two calls in the same second share one folder.
            var dir = GetDocumentDirectory() + "\\" + teacherName + "\\" + gradeName + "\\" + className + "\\" + subjectName + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss");
            if (string.IsNullOrWhiteSpace(gradeName))
            {
                // With a blank grade, teacher, class and subject are all dropped and the
                // timestamped folder sits directly under the root.
                dir = GetDocumentDirectory() + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            Log.Debug("创建课程的工作目录:"+ dir);
            // WorkPath is switched before the folder is created, so GetWorkDirectory already
            // returns this path.
            ExpandDict.WorkPath = dir;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary> 
        /// 未登录时，创建目录
        /// </summary>
        public static void CreateOfflineDocumentDirectory()
        {
            // Minute precision, so offline starts within the same minute reuse one folder under
            // 未登录.
            offlinePath = GetDocumentDirectory() + @"\未登录\" + DateTime.Now.ToString("yyyyMMddHHmm");
            Log.Debug("创建课程的工作目录:" + offlinePath);
            ExpandDict.WorkPath = offlinePath;
            if (!Directory.Exists(offlinePath))
            {
                Directory.CreateDirectory(offlinePath);
            }
        }

        /// <summary>
        /// 如果未登录成功，第二次登录成功也在未登录文件夹下操作
        /// </summary>
        public static void SetWorkDirectoryUseOfflineDocumentDirectory()
        {
            // Points the work folder back at the offline folder. If CreateOfflineDocumentDirectory
            // has not run in this process, offlinePath is null and WorkPath becomes null.
            ExpandDict.WorkPath = offlinePath;
        }

        /// <summary>
        /// 正在工作中的课程资料文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetWorkDirectory()
        {
            // Assigning to an explicit string converts the dynamic value; this throws if WorkPath
            // was never assigned.
            string result = ExpandDict.WorkPath;
            return result;
        }

        public static long GetWorkDirectorySize()
        {
            // Sums the whole document root, every lesson folder and .temp included, not only the
            // current work folder.
            var size = FileUtil.GetDirectoryFileSize(GetDocumentDirectory());
            return size;
        }

        /// <summary>
        /// 清理工作目录
        /// </summary>
        /// <returns></returns>
        public static void ClearWorkDirectory()
        {
            var teachingDirectory = GetDocumentDirectory();
            Log.Info("开始清理课程资料，目录：" + teachingDirectory);
            // The current work folder and the .temp folder are passed as the folders to keep;
            // everything else under the root is a candidate for deletion.
            ClearTeachingResources(teachingDirectory, GetWorkDirectory(), GetAppTempDirectory());
        }
        
        /// <summary>
        /// Deletes each subfolder of directory unless it is excluded, recursing into any folder
        /// that lies on the path to an excluded one so that only that path survives. Files lying
        /// directly in a walked folder are left in place.
        /// </summary>
        private static void ClearTeachingResources(string directory,params string[] excludedDirectorys)
        {
            var rootInfo = new DirectoryInfo(directory);
            var teachingDirectoryInfos = rootInfo.GetDirectories();
            foreach (var teachingDirectoryInfo in teachingDirectoryInfos)
            {
                // Exact string match, so an excluded path must be spelled like
                // DirectoryInfo.FullName to be skipped.
                if (excludedDirectorys.Any(dir => dir == teachingDirectoryInfo.FullName))
                {
                    continue;
                }

                // Example: with root D and work folder D\T\G\C\S\stamp, the work path contains
                // D\T, so D\T is walked instead of deleted. Its other grade folders are removed,
                // and so on down to the kept stamp folder, while a folder such as D\X is deleted
                // outright.
                if (excludedDirectorys.Any(dir => dir.Contains(teachingDirectoryInfo.FullName)))
                {
                    ClearTeachingResources(teachingDirectoryInfo.FullName, excludedDirectorys);
                }
                else
                {
                    try
                    {
                        // Recursive delete of the whole subtree.
                        Directory.Delete(teachingDirectoryInfo.FullName, true);
                    }
                    catch (Exception e)
                    {
                        // A failure, such as a locked file, is logged and the loop moves on to the
                        // next folder.
                        Log.Error("清理课程资料失败，目录：" + teachingDirectoryInfo.FullName + "，" + e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        ///  转码完成后文件生成 或下载的共享存储临时文件夹
        /// </summary>
        public static string GetAppTempDirectory()
        {
            // Kept by ClearWorkDirectory, which passes this path as an exclusion.
            var tempDir = GetDocumentDirectory() + "\\.temp";
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }
            return tempDir;
        }

        /// <summary>
        /// 获取路径下最暑所需日志文件
        /// </summary>
        /// <returns></returns>
        public static string GetNewestLogFile(string path)
        {
            // The folder is not created here; DirectoryInfo.GetFiles throws
            // DirectoryNotFoundException when it is absent.
            var di = new DirectoryInfo(LogFileFolder + path + @"\");
            var fileList = di.GetFiles();
            if (!CollectionUtil.IsNullOrEmpty(fileList))
            {
                // Picks the file with the latest last-write time and returns its full path.
                return fileList.OrderByDescending(f => f.LastWriteTime).Take(1).FirstOrDefault()?.FullName;
            }
            // Empty string, not null, when the folder holds no files.
            return string.Empty;
        }

        /// <summary>
        /// PPT转图片中间文件目录
        /// </summary>
        /// <returns></returns>
        public static string GetPPTImageDirectory()
        {
            // Lives under .temp, so ClearWorkDirectory keeps it as well.
            var path = GetAppTempDirectory() + @"\PPTImages";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// 获取下载作业题目json
        /// </summary>
        public static string GetTestingJsonPath(string testingId, string fileName)
        {
            // Example: testingId "42" with TestingJsonName gives
            // root\Cache\Testing\42\publishTesting.json; the folder is created, the file is not.
            // Cache is not on ClearWorkDirectory's keep list, so a clear removes it.
            var path = GetDocumentDirectory() + @"\Cache\Testing\" + testingId + @"\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path + fileName;
        }

        /// <summary>
        /// 字体库 文章朗读
        /// </summary>
        /// <returns></returns>
        public static string GetFontPath() => Path.Combine(EclassLocalDataDirectory, @"fonts\");

        /// <summary>
        /// 本地的web工程地址  
        /// </summary>
        /// <param name="isLecture"></param>
        /// <returns></returns>
        public static string GetLocalWebPageDirectory(bool isLecture)
        {
            // keep js和template在一个目录
            var projectDir = (isLecture ? ClientType.godlikePCTeaching : ClientType.oldPCTeaching).ToString().ToLower();
            // The lowercased enum member name is the folder name, e.g. true gives
            // Eclass\local-data\godlikepcteaching.
            return Path.Combine(EclassLocalDataDirectory, $@"local-data\{projectDir}");
        }

        /// <summary>
        /// Z:\用户文件根目录\JalleRen
        /// </summary>
        public static string JalleRenDirectory
        {
            get
            {
                // Root for the per-user folders below. Nested getters go through their parent
                // getter, so reading UserDbDirectory creates JalleRen, User and db in turn.
                var ret = Path.Combine(FileUtil.ApplicationData, "JalleRen");
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }

                return ret;
            }
        }
        /// <summary>
        /// Z:\用户文件根目录\JalleRen\Temp
        /// </summary>
        public static string JalleRenTempDirectory
        {
            get
            {
                // Parent of the downloaded-image, painter-cache, whiteboard and dump folders, each
                // created on first access.
                var ret = Path.Combine(JalleRenDirectory, "Temp");
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }

                return ret;
            }
        }

        /// <summary>
        /// 缓存的网络图片
        /// </summary>
        public static string DownloadedImagesCacheDirectory
        {
            get
            {
                var ret = Path.Combine(JalleRenTempDirectory, "DownloadedImages");
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }

                return ret;
            }
        }

        /// <summary>
        /// 大于1：1放大镜的背景图缓存目录
        /// </summary>
        public static string MagnifierBackgroundImageDirectory
        {
            get
            {
                var ret = Path.Combine(JalleRenTempDirectory, "PainterCache");
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }

                return ret;
            }
        }

        /// <summary>
        /// Z:\用户文件根目录\JalleRen\User
        /// </summary>
        public static string UserDirectory
        {
            get
            {
                var result = Path.Combine(JalleRenDirectory, "User");
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }

                return result;
            }
        }
        /// <summary>
        /// Z:\用户文件根目录\JalleRen\User\db
        /// </summary>
        public static string UserDbDirectory
        {
            get
            {
                var result = Path.Combine(UserDirectory, "db");
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }

                return result;
            }
        }

        public static string WhiteboardImageDirectory
        {
            get
            {
                var dir = Path.Combine(JalleRenTempDirectory, "课堂板书");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                return dir;
            }
        }

        /// <summary>
        /// 程序dmp文件存储文件夹
        /// </summary>
        public static string DumpDirectory
        {
            get
            {
                var dir = Path.Combine(JalleRenTempDirectory, "dump");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                return dir;
            }
        }

        #region 客户端更新 - 存储文件的目录

        /// <summary>
        /// 更新文件夹 Z:\用户文件根目录\JalleRen\Update
        /// </summary>
        public static string UpdateFileDirectory
        {
            get
            {
                // Parent of Package and UnzipFile, so either getter creates it first.
                var result = Path.Combine(JalleRenDirectory, "Update");
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }

                return result;
            }
        }

        /// <summary>
        /// 保存安装包目录 Z:\用户文件根目录\JalleRen\Update\Package
        /// </summary>
        public static string HistoryInstallationPackageDirectory
        {
            get
            {
                var result = Path.Combine(UpdateFileDirectory, "Package");
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }

                return result;
            }
        }

        /// <summary>
        /// 更新时存储解压文件的目录 Z:\用户文件根目录\JalleRen\Update\UnzipFile
        /// </summary>
        public static string UnzipFileDirectory
        {
            get
            {
                var result = Path.Combine(UpdateFileDirectory, "UnzipFile");
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }

                return result;
            }
        }

        #endregion

        #region 弃用的路径

        /// <summary>
        /// Returns an earlier location under the personal folder. With isCreateWhenNotExists false,
        /// the path is only computed, so a caller can test for it without leaving an empty folder
        /// behind.
        /// </summary>
        [Obsolete("请使用 UserDbDirectory")]
        public static string GetOldUserDbDirectory(bool isCreateWhenNotExists = true)
        {
            var result = FileUtil.PersonalDirectory + @"\mivevo\db";
            if (isCreateWhenNotExists && !Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }

            return result;
        }

        [Obsolete("请使用 WhiteboardImageDirectory")]
        public static string GetOldWhiteboardImageFolder(bool isCreateWhenNotExists = true)
        {
            var dir = Path.Combine(FileUtil.TempFolder, "JalleRen", "课堂板书");
            if (isCreateWhenNotExists && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        [Obsolete("请使用 MagnifierBackgroundImageDirectory")]
        public static string GetOldMagnifierBackgroundImageDirectory(bool isCreateWhenNotExists = true)
        {
            var dirPath = FileUtil.MyDocuments + @"\JalleRen\PainterCache";
            if (isCreateWhenNotExists && !Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            return dirPath;
        }

        [Obsolete("请使用 DumpDirectory")]
        public static string GetOldDumpDirectory(bool isCreateWhenNotExists = true)
        {
            // Nested under LogFileFolder, which already ends with a separator.
            var dir = Path.Combine(LogFileFolder, "dump");
            if (isCreateWhenNotExists && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        [Obsolete("请使用 HistoryInstallationPackageDirectory")]
        public static string GetOldHistoryInstallationPackageDirectory(bool isCreateWhenNotExists = true)
        {
            // The Obsolete message names the same replacement as GetOldUpdateFileDirectory below.
            var dir = FileUtil.MyDocuments + @"\AlneTro\Temp";
            if (isCreateWhenNotExists && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        [Obsolete("请使用 HistoryInstallationPackageDirectory")]
        public static string GetOldUpdateFileDirectory(bool isCreateWhenNotExists = true)
        {
            // Ends with a separator, unlike UpdateFileDirectory.
            var dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\JalleRenUpdate\Temp\";
            if (isCreateWhenNotExists && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        [Obsolete("请使用 UnzipFileDirectory")]
        public static string GetOldUnzipFileDirectory(bool isCreateWhenNotExists = true)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\JalleRenUpdate\UnzipFile\";
            if (isCreateWhenNotExists && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        #endregion

    }
}
