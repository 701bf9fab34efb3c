/*
 * Static helpers for file-system work: special-folder paths read from the environment, cleanup of
 * file names taken from HTTP Content-Disposition headers, size formatting, extension extraction,
 * and recursive copy, size and delete of directory trees. PublicPath is derived from
 * CommonDocuments, and GetFileNameFromWebHeaderAndCorrect chains GetFileNameFromWebHeader with
 * ReplaceIllegalityCharacter. The directory walkers recurse once per subdirectory but handle
 * failures differently: CopyDirectory rethrows, GetDirectoryFileSize logs and returns a partial
 * total, and DeleteDirectory logs and stops.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;

namespace BaseCore.Util
{
    /// <summary>
    /// 文件工具类
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 文件名非法字符正则
        /// </summary>
        private const string ILLEGALITY_CHARACTER_REGEX = @"[/\\:\*\?""<>|]";
        /// <summary>
        /// temp文件夹,有读取限制
        /// </summary>
        public static string TempFolder
        {
            // Returns null when the TEMP variable is not set for the process.
            get { return Environment.GetEnvironmentVariable("TEMP"); }
        }

        /// <summary>
        /// 我的文档
        /// </summary>
        public static string MyDocuments
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        /// <summary>
        /// 桌面
        /// </summary>
        public static string DesktopDirectory
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); }
        }

        /// <summary>
        /// 个人文档
        /// </summary>
        public static string PersonalDirectory
        {
            // Reads the same special folder as MyDocuments, so both properties return the same
            // path.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        /// <summary>
        /// 公用文档等文件
        /// </summary>
        public static string CommonDocuments
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments); }
        }

        /// <summary>
        /// 公用文档等文件
        /// </summary>
        public static string PublicPath
        {
            get {
                // Cuts off the last path segment. For "C:\Users\Public\Documents", the substring
                // from the last backslash is "\Documents", and removing it leaves
                // "C:\Users\Public". CommonDocuments must contain a backslash, because otherwise
                // LastIndexOf returns -1 and Substring(-1) throws.
                return CommonDocuments.Replace(CommonDocuments.Substring(CommonDocuments.LastIndexOf("\\")), "");
            }
        }

        /// <summary>
        /// 当前文件夹
        /// </summary>
        public static string LocalApplicationData
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
        }

        /// <summary>
        /// 替换文件非法字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="newChar"></param>
        /// <returns></returns>
        public static string ReplaceIllegalityCharacter(string fileName, string newChar)
        {
            // Backslash is in the character class as "\\", so path separators of both kinds are
            // replaced.
            return Regex.Replace(fileName, ILLEGALITY_CHARACTER_REGEX, newChar, RegexOptions.Multiline);
        }

        /// <summary>
        /// 通过WebHeader获取文件名称
        /// </summary>
        /// <param name="webHeader"></param>
        /// <returns></returns>
        public static string GetFileNameFromWebHeader(WebHeaderCollection webHeader)
        {
            // Content-Disposition:attachment; filename=000000014.pdf
            string contentDisposition = webHeader.Get("Content-disposition");
            // 移除左侧字串
            if (!string.IsNullOrWhiteSpace(contentDisposition))
            {
                // Only these two exact prefixes are removed. Any other form of the header comes
                // back whole, and surrounding quotes are kept for the caller to trim.
                return contentDisposition.Replace("attachment;filename=", "").Replace("attachment; filename=", "");
            }

            // A missing or blank header gives an empty name, which the Correct variant passes
            // through unchanged.
            return string.Empty;
        }

        /// <summary>
        /// 通过WebHeader获取文件名称
        /// </summary>
        /// <param name="webHeader"></param>
        /// <returns></returns>
        public static string GetFileNameFromWebHeaderAndCorrect(WebHeaderCollection webHeader)
        {
            string fileName = GetFileNameFromWebHeader(webHeader);
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                // Decoding comes first so that percent-encoded characters such as %2F become '/'
                // and are then replaced like any other illegal character.
                fileName = HttpUtility.UrlDecode(fileName);
                // Quotes are trimmed before the replacement, because '"' is in the illegal set and
                // would otherwise turn into '_' at both ends.
                fileName = fileName.Trim('"');
                fileName = ReplaceIllegalityCharacter(fileName, "_");
            }
            return fileName;
        }

        /// <summary>
        /// 转换文件容量
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string ConvertBytes(long length)
        {
            // Divides by 1024 until the value drops below 1024 or the largest unit is reached. For
            // example, 1536 gives "1.5 KB", 1048576 gives "1 MB", and 2^50 bytes stays at "1024
            // TB". Up to two decimals are shown, and negative lengths never enter the loop, so
            // they keep the "B" unit.
            double len = Convert.ToDouble(length);
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            int order = 0;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }
            return string.Format("{0:0.##} {1}", len, sizes[order]);
        }

        /// <summary>
        /// 获取文件后缀
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetExtension(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            // With no dot in the name this is empty, which flows through to an empty result. For a
            // URL-like path ending "photo.PNG?v=2", the steps below give "PNG?v=2", then "PNG",
            // then "png".
            string extension = Path.GetExtension(path);
            if (extension.StartsWith("."))
            {
                extension = extension.Substring(1);
            }
            if (extension.IndexOf('?') != -1)
            {
                extension = extension.Substring(0, extension.IndexOf('?'));
            }
            return extension.ToLower();
        }

        /// <summary>
        /// 复制目录
        /// </summary>
        /// <param name="srcPath">待复制的目录路径</param>
        /// <param name="destPath">目标目录路径</param>
        /// <returns></returns>
        public static void CopyDirectory(string srcPath, string destPath)
        {
            try
            {
                if (!Directory.Exists(destPath))//判断目标目录是否存在如果不存在则新建之
                    Directory.CreateDirectory(destPath);

                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //获取目录下（不包含子目录）的文件和子目录
                foreach (FileSystemInfo fsinfo in fileinfo)
                {
                    if (fsinfo is DirectoryInfo)     //判断是否为文件夹
                    {
                        if (!Directory.Exists(destPath + @"\" + fsinfo.Name))
                        {
                            Directory.CreateDirectory(destPath + @"\" + fsinfo.Name);   //目标目录下不存在此文件夹即创建子文件夹
                        }
                        // Recursion handles each deeper level. Destination paths are joined with a
                        // backslash, so they follow Windows separators.
                        CopyDirectory(fsinfo.FullName, destPath + @"\" + fsinfo.Name);   //递归调用复制子文件夹
                    }
                    else
                    {
                        File.Copy(fsinfo.FullName, destPath + @"\" + fsinfo.Name, true);      //不是文件夹即复制文件，true表示可以覆盖同名文件
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 读取磁盘驱动器列表
        /// </summary>
        /// <param name="checkDriver">可用磁盘驱动器</param>
        /// <returns></returns>
        public static bool CheckDrives(string checkDriver)
        {
            // Exact, case-sensitive match against drive entries in the "C:\" form, so the argument
            // must include the colon and the trailing backslash.
            return Directory.GetLogicalDrives().Any(d => d == checkDriver);
        }

        /// <summary>
        /// 取得一个文件夹的所有大小
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static long GetDirectoryFileSize(DirectoryInfo dir)
        {
            // A missing directory counts as zero bytes rather than raising an error.
            if (!dir.Exists)
            {
                return 0L;
            }

            long size = 0;
            try
            {
                //计算目录下的文件大小   
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    size += file.Length;
                }

                //计算目录下的文件夹大小   
                DirectoryInfo[] dirs = dir.GetDirectories();
                foreach (DirectoryInfo d in dirs)
                {
                    // Each subdirectory call catches its own errors, so a failure deep in the tree
                    // only drops the rest of that branch.
                    size += GetDirectoryFileSize(d);
                }

                return size;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // On an access or IO error, the bytes summed so far at this level are returned, so
                // the total can be an undercount.
                return size;
            }
        }

        /// <summary>
        /// 删除目录下所有文件
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteDirectory(string path)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                // Removes the directory's contents but keeps the directory itself. A missing path
                // throws here and is only logged.
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();

                foreach (FileSystemInfo fsinfo in fileinfo)
                {
                    if (fsinfo is DirectoryInfo) //判断是否为文件夹   
                    {
                        DirectoryInfo subdir = new DirectoryInfo(fsinfo.FullName);
                        subdir.Delete(true); //删除子目录和文件   
                    }
                    else
                    {
                        File.Delete(fsinfo.FullName); //删除指定文件   
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure ends the loop. Entries listed before it are already deleted,
                // later ones remain, and nothing reaches the caller.
                Log.Debug(ex.Message, ex);
            }
        }
    }
}
