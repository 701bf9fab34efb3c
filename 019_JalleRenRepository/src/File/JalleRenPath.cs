/*
 * Resolves and creates the client's folders for documents, class work, logs, caches and local web
 * data, most of them as members that create the folder on demand before returning its path. The
 * document root comes from the DOC_DIR configuration value and falls back to a folder under My
 * Documents, which is then saved back to that value. Class work goes into a work directory kept as
 * the WorkPath member of a shared dynamic object. One of the two Create methods must run before
 * GetWorkDirectory, the size and clear methods or FailedUploadReportFolder, because reading a
 * member an ExpandoObject lacks throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalleRen.Core.Helpers;
using JalleRen.Core.Configuration;
using JalleRen.Core.Util;
using File = System.IO.File;

namespace JalleRen.Repository.File
{
    /// <summary>
    /// 客户端系统文件目录帮助类
    /// </summary>
    public static class JalleRenPath
    {
        public static readonly string TestingJsonName = "publishTesting.json";
        public static readonly string MobileClassReportJsonName = "classReport.json";
        /// <summary>
        /// Holds WorkPath, the current class folder; the member exists only after a Create method
        /// or SetWorkDirectoryUseOfflineDocumentDirectory has assigned it.
        /// </summary>
        private static dynamic ExpandDict { get; set; } = new System.Dynamic.ExpandoObject();
        /// <summary>
        /// Last offline folder built, kept so the work directory can be pointed back at it later.
        /// </summary>
        private static string offlinePath;
        /// <summary>
        /// 默认文档路径(使用C#5.0不在类型构造的时辰就调用此函数，C#5中不同类构造顺序是随机的，可能this.Path还没构造就会被FileUtil引用)
        /// </summary>
        private static string DefaultDocumentDirectory
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so every read
            // returns an existing folder without failing on repeat calls.
            get
            {
                var directory = FileUtil.MyDocuments + @"\移动授课";
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// windows系统当前用户文档目录
        /// </summary>
        public static string CurrentUserDocumentFolder =>
            Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// 课堂板书图片目录
        /// </summary>
        public static string WhiteboardImageFolder
        {
            get
            {
                var directory = Path.Combine(FileUtil.TempFolder, "JalleRen", "课堂板书");
                if (!System.IO.Directory.Exists(directory))
                    System.IO.Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 日志文件目录
        /// </summary>
        public static string LogFileFolder => FileUtil.TempFolder + @"\mivevo\";

        /// <summary>
        /// cefsharp 缓存文件配置目录
        /// </summary>
        public static string CefSharpCachePath => System.IO.Path.GetTempPath() + @"\xkwcef3";

        /// <summary>
        /// cefsharp 日志目录
        /// </summary>
        public static string CefSharpLogFilePath => System.IO.Path.GetTempPath() +  "cefsharp-debug.log";

        /// <summary>
        /// 本地数据主目录
        /// </summary>
        public static string EclassLocalDataDirectory => Path.Combine(FileUtil.PublicPath,"Eclass");

        /// <summary>
        /// 上传失败的报告目录
        /// </summary>
        public static string FailedUploadReportFolder
        {
            get
            {
                // Builds on the work directory, so WorkPath must already be set when this is read.
                var directory = GetWorkDirectory() + "/FailedReports";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 获取文档目录
        /// </summary>
        /// <returns></returns>
        public static string GetDocumentDirectory()
        {
            // A missing, empty or whitespace-only DOC_DIR counts as unset and triggers the
            // fallback.
            var directory = JalleRenConfiguration.JalleRenServer.GetStringValue("DOC_DIR");
            if (string.IsNullOrWhiteSpace(directory))
            {
                directory = DefaultDocumentDirectory;
                // Saving the default back means later calls find DOC_DIR set and return it
                // directly.
                SetDocumentDirectory(directory);
            }

            return directory;
        }

        /// <summary>
        /// 设置上课业务文档目录
        /// </summary>
        public static void SetDocumentDirectory(string directory)
        {
            JalleRenConfiguration.JalleRenServer.SetValue("DOC_DIR", directory);
        }

        /// <summary>
        /// 创建当前的上课目录(老师姓名\年级\班级\学科\时间)
        /// </summary>
        public static void CreateLoginedDirectory(string teacherName,string gradeName,string className,string subjectName)
        {
            // The folder ends in a 14-digit timestamp to the second, so each login gets its own
            // folder, e.g. root\Teacher\Grade7\Class2\Math\ followed by the yyyyMMddHHmmss digits.
            var path = $"{GetDocumentDirectory()}\\{teacherName}\\{gradeName}\\{className}\\{subjectName}\\{DateTime.Now.ToString("yyyyMMddHHmmss")}";
            Log.Debug("创建课程的工作目录:" + path);
            dynamic v = ExpandDict;
            v.WorkPath = path;
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// 创建离线状态时Path目录
        /// </summary>
        public static void CreateOfflineDocumentDirectory()
        {
            // The timestamp here stops at minutes (12 digits), so two offline starts within the
            // same minute share one folder.
            offlinePath = $@"{GetDocumentDirectory()}\未登录\{DateTime.Now.ToString("yyyyMMddHHmm")}";
            Log.Debug("创建课程的工作目录:" + offlinePath);
            dynamic v = ExpandDict;
            v.WorkPath = offlinePath;
            if (!Directory.Exists(offlinePath))
                Directory.CreateDirectory(offlinePath);
        }

        /// <summary>
        /// Points WorkPath back at the last offline folder; before any
        /// CreateOfflineDocumentDirectory call offlinePath is null, so WorkPath becomes null.
        /// </summary>
        public static void SetWorkDirectoryUseOfflineDocumentDirectory()
        {
            dynamic v = ExpandDict;
            v.WorkPath = offlinePath;
        }

        /// <summary>
        /// 获取当前上课文档目录
        /// </summary>
        /// <returns></returns>
        public static string GetWorkDirectory() => ExpandDict.WorkPath;

        /// <summary>
        /// 获取当前上课文档目录的大小
        /// </summary>
        /// <returns></returns>
        public static long GetWorkDirectorySize()
        {
            // Sums the file sizes of the one current work directory as reported by
            // FileUtil.GetDirectoryFileSize.
            var dirInfoList = new List<DirectoryInfo>();
            dirInfoList.Add(new DirectoryInfo(GetWorkDirectory()));
            long totalLength = 0;
            foreach (var item in dirInfoList)
            {
                totalLength += FileUtil.GetDirectoryFileSize(item);
            }

            return totalLength;
        }

        /// <summary>
        /// 清理当前上课文档目录
        /// </summary>
        public static void ClearWorkDirectory()
        {
            string path = GetWorkDirectory(); //当前上课目录
            // Splits the work path at its last backslash; for D:\Docs\T\G7\C2\Math\X, latestDir is
            // "\X" and newDocFile is D:\Docs\T\G7\C2\Math.
            int lastInex = path.LastIndexOf(@"\");
            string latestDir = path.Substring(lastInex);//包含\的目录。如\分班教学
            string newDocFile = path.Replace(latestDir, "");//新分班的班级文件目录。如27班30班\登陆过的老师姓名
            if (!string.IsNullOrEmpty(newDocFile))
            {
                var directory = new DirectoryInfo(newDocFile);
                string latestDirectory = latestDir.Replace(@"\", "");
                var subDirectoryNames = new List<DirectoryInfo>(directory.GetDirectories()).Select(p => p.Name).ToList();
                foreach (var s in subDirectoryNames)
                {
                    string directoryStr = $@"{newDocFile}\{s}";
                    // Every sibling folder except the current one is removed, so only the active
                    // session folder survives under its parent.
                    if (!latestDirectory.Equals(s))
                    {
                        FileUtil.DeleteDirectory(directoryStr);
                        // Non-recursive Directory.Delete throws on a folder that still has
                        // contents, so it has to come after FileUtil.DeleteDirectory.
                        Directory.Delete(directoryStr);
                    }
                }
            }
        }

        #region 画图数据缓存目录
        /// <summary>
        /// 获取画图数据缓存文件
        /// </summary>
        /// <returns></returns>
        public static string GetCacheFolder()
        {
            var resultFolder = FileUtil.MyDocuments + @"\JalleRen\PainterCache";
            Directory.CreateDirectory(resultFolder);
            return resultFolder;
        }
        #endregion

        /// <summary>
        /// 获取APP临时目录
        /// </summary>
        /// <returns></returns>
        public static string GetAppTempDirectory()
        {
            // The ".temp" folder sits directly under the document root and is the parent of the
            // PPT image folder.
            var tempDirectory = GetDocumentDirectory() + @"\.temp";
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
            return tempDirectory;
        }

        /// <summary>
        /// 获取日志文件目录下最新的文件 path:预约日志类型文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetNewestLogFile(string path)
        {
            // GetFiles throws DirectoryNotFoundException when the requested log subfolder does not
            // exist.
            var directory = new DirectoryInfo(LogFileFolder + path + "\\");
            var files = directory.GetFiles();
            if (!CollectionUtil.IsNullOrEmpty(files))
            {
                // The most recently written file wins; OrderByDescending is stable, so among equal
                // times the first in GetFiles order is returned.
                return files.OrderByDescending(f => f.LastWriteTime).Take(1).FirstOrDefault()?.FullName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取PPT临时图片目录
        /// </summary>
        /// <returns></returns>
        public static string GetPPTImageDirectory()
        {
            var imageDirectory = GetAppTempDirectory() + @"\PPTImages";
            if(!Directory.Exists(imageDirectory))
                Directory.CreateDirectory(imageDirectory);
            return imageDirectory;
        }

        /// <summary>
        /// testing_id的json文件路径
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        public static string GetTestingJsonPath(string testingId,string fileName)
        {
            // For testingId "42" and TestingJsonName this yields
            // root\Cache\Testing\42\publishTesting.json, with the id folder created first.
            var resultDir = GetDocumentDirectory() + @"\Cache\Testing\" + testingId + @"\";
            if (!Directory.Exists(resultDir))
            {
                Directory.CreateDirectory(resultDir);
            }
            return resultDir + fileName;
        }
        
        /// <summary>
        /// 获取课堂映射字体路径
        /// </summary>
        /// <returns></returns>
        public static string GetFontPath()
        {
            return Path.Combine(EclassLocalDataDirectory,@"fonts\");
        }

        /// <summary>
        /// 获取本地WebPage目录路径
        /// </summary>
        /// <returns></returns>
        public static string GetLocalWebPageDirectory(bool isLecture)
        {
            // Enum member names are lowercased, so true gives ...\Eclass\local-data\lecture and
            // false gives ...\Eclass\local-data\teaching.
            var clientType = isLecture ? ClientType.LECTURE.ToString().ToLower() : ClientType.TEACHING.ToString().ToLower();
            return Path.Combine(EclassLocalDataDirectory,$@"local-data\{clientType}");
        }
    }
}
