/*
 * Builds the folder paths the application uses for logs, local Eclass data, user databases,
 * temporary files and update packages. The per-user tree hangs off JalleRenDirectory under
 * ApplicationData: Temp, User and Update sit directly beneath it, db sits under User, dump under
 * Temp, and Package and UnzipFile under Update. Each of these tree properties creates its folder
 * when it is missing on every read, so simply reading one touches the file system. The log, font
 * and web-page paths are only computed and never created. A private helper deletes the subfolders
 * of a directory while keeping listed paths.
 */
using System;
using System.IO;
using System.Linq;
using JalleRen.Core.Util;

namespace Lecture.Repository.File
{
    public static class JalleRenPath
    {
        public static string LogFileFolder
        {
            // The path is joined with literal backslashes and ends in a separator, so callers can
            // append a file name directly.
            get { return FileUtil.TempFolder + "\\mivevo\\"; }
        }

        public static string EclassLocalDataDirectory
        {
            get { return Path.Combine(FileUtil.PublicPath, "Eclass"); }
        }

        /// <summary>
        /// Walks only the immediate subfolders. An exact match with an excluded path is kept
        /// untouched. A folder that has an excluded path beneath it is recursed into, so only its
        /// other children go. Any other folder is deleted with all its contents. Example: directory
        /// R with subfolders A and B, and excluded R\A\keep: A is recursed into, its children other
        /// than keep are deleted, and B is deleted whole.
        /// </summary>
        private static void ClearTeachingResources(string directory, params string[] excludedDirectorys)
        {
            var directoryInfo = new DirectoryInfo(directory);
            foreach (var item in directoryInfo.GetDirectories())
            {
                if (excludedDirectorys.Any(dir => dir == item.FullName))
                {
                    continue;
                }

                // This is a plain substring test on full paths, used to decide whether an excluded
                // path lies somewhere under this folder.
                if (excludedDirectorys.Any(dir => dir.Contains(item.FullName)))
                {
                    ClearTeachingResources(item.FullName, excludedDirectorys);
                }
                else
                {
                    try
                    {
                        Directory.Delete(item.FullName, true);
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is logged and the loop moves on to the next folder, so
                        // one locked folder does not stop the cleanup.
                        Log.Error("清理课程资料失败，目录：" + item.FullName + "，" + ex.Message, ex);
                    }
                }
            }
        }

        public static string GetFontPath()
        {
            // The trailing backslash makes the returned path end in a separator.
            return Path.Combine(EclassLocalDataDirectory, "fonts\\");
        }

        public static string GetLocalWebPageDirectory(bool isLecture)
        {
            // The enum name is lower-cased to form the folder name, giving "lecture" or
            // "classroom" under local-data.
            var clientName = (isLecture ? ClientType.LECTURE : ClientType.Classroom).ToString().ToLower();
            return Path.Combine(EclassLocalDataDirectory, "local-data\\" + clientName);
        }

        public static string JalleRenDirectory
        {
            get
            {
                // This is the root of the per-user tree. Every other tree property builds on it,
                // so reading any of them also ensures this folder exists.
                var path = Path.Combine(FileUtil.ApplicationData, "JalleRen");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string JalleRenTempDirectory
        {
            get
            {
                var path = Path.Combine(JalleRenDirectory, "Temp");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string UserDirectory
        {
            get
            {
                var path = Path.Combine(JalleRenDirectory, "User");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string UserDbDirectory
        {
            get
            {
                var path = Path.Combine(UserDirectory, "db");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string DumpDirectory
        {
            get
            {
                // The dump folder lives under Temp, not directly under the root.
                var path = Path.Combine(JalleRenTempDirectory, "dump");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string UpdateFileDirectory
        {
            get
            {
                var path = Path.Combine(JalleRenDirectory, "Update");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string HistoryInstallationPackageDirectory
        {
            get
            {
                // Package and UnzipFile both nest under Update, so reading either one also creates
                // Update.
                var path = Path.Combine(UpdateFileDirectory, "Package");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string UnzipFileDirectory
        {
            get
            {
                var path = Path.Combine(UpdateFileDirectory, "UnzipFile");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// With isCreateWhenNotExists set to false, this only computes the legacy path. SqlHelper
        /// uses it that way to look for old databases without creating an empty folder.
        /// </summary>
        [Obsolete("请使用 UserDbDirectory")]
        public static string GetOldUserDbDirectory(bool isCreateWhenNotExists = true)
        {
            var path = FileUtil.PersonalDirectory + "\\mivevo\\db";
            if (isCreateWhenNotExists && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
    }
}
