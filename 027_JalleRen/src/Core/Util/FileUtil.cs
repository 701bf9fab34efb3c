/*
 * Groups file-system helpers: well-known folder paths, cleaning a download file name taken from a
 * Content-Disposition header, readable byte sizes, extension parsing, and recursive copy, size,
 * clear and delete of folders. The header methods form a chain: GetFileNameFromWebHeaderAndCorrect
 * builds on GetFileNameFromWebHeader and ReplaceIllegalityCharacter. Several I/O methods catch
 * exceptions, log them through Log, and return a fallback such as 0 or false instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using JalleRen.Core.Helpers;

namespace JalleRen.Core.Util;

public static class FileUtil
{
    /// <summary>
    /// Slash, backslash, colon, asterisk, question mark, double quote, angle brackets and pipe are not allowed
    /// in Windows file names.
    /// </summary>
    private const string ILLEGALITY_CHARACTER_REGEX = @"[/\\:\*\?""<>|]";

    /// <summary>
    /// Environment.GetEnvironmentVariable returns null when TEMP is not set.
    /// </summary>
    public static string TempFolder => Environment.GetEnvironmentVariable("TEMP");

    public static string MyDocuments => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    public static string DesktopDirectory => Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

    public static string PersonalDirectory => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    public static string CommonDocuments => Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);

    /// <summary>
    /// Cuts the last backslash segment off CommonDocuments. For example, C:\Users\Public\Documents
    /// becomes C:\Users\Public.
    /// </summary>
    public static string PublicPath => CommonDocuments.Replace(CommonDocuments.Substring(CommonDocuments.LastIndexOf("\\")), "");

    public static string LocalApplicationData => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

    public static string ApplicationData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

    public static string ReplaceIllegalityCharacter(string fileName, string newChar)
    {
        // Each character from the class above is replaced by newChar. For example, "a:b?.txt" with
        // "_" becomes "a_b_.txt".
        return Regex.Replace(fileName, ILLEGALITY_CHARACTER_REGEX, newChar, RegexOptions.Multiline);
    }

    public static string GetFileNameFromWebHeader(WebHeaderCollection webHeader)
    {
        var contentDisposition = webHeader.Get("Content-disposition");
        if (!string.IsNullOrWhiteSpace(contentDisposition))
        {
            // Only the two "attachment;filename=" spellings are stripped. Any other header form
            // comes back as it is, with its quotes and encoding.
            return contentDisposition.Replace("attachment;filename=", "").Replace("attachment; filename=", "");
        }

        // A missing or blank header gives an empty string, which the caller below treats as no
        // name.
        return string.Empty;
    }

    /// <summary>
    /// 获取并修正文件名
    /// </summary>
    /// <param name="webHeader">响应头</param>
    /// <returns>修正后的文件名</returns>
    public static string GetFileNameFromWebHeaderAndCorrect(WebHeaderCollection webHeader)
    {
        string fileName = GetFileNameFromWebHeader(webHeader);
        if (!string.IsNullOrWhiteSpace(fileName))
        {
            // Decoding comes before sanitizing, so an encoded ":" or "/" is also turned into "_".
            // For example, "\"a%3Ab.txt\"" decodes to "\"a:b.txt\"", loses its quotes and ends as
            // "a_b.txt".
            fileName = HttpUtility.UrlDecode(fileName);
            fileName = fileName.Trim('"');
            fileName = ReplaceIllegalityCharacter(fileName, "_");
        }

        return fileName;
    }

    public static string ConvertBytes(long length)
    {
        double size = System.Convert.ToDouble(length);
        string[] units = { "B", "KB", "MB", "GB", "TB" };
        int i = 0;
        // Divides by 1024 until the size is under 1024 or the unit reaches TB, the last one. For
        // example, 1536 gives "1.5 KB", and 1048576 gives "1 MB" because "0.##" drops trailing
        // zeros. A negative length stays in B.
        while (size >= 1024 && i < units.Length - 1)
        {
            size /= 1024;
            i++;
        }

        return string.Format("{0:0.##} {1}", size, units[i]);
    }

    public static string GetExtension(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }

        string extension = Path.GetExtension(path);
        // Path.GetExtension returns the extension with its dot, or an empty string when there is
        // none, so the dot is dropped here.
        if (extension.StartsWith("."))
        {
            extension = extension.Substring(1);
        }

        // A URL query after the extension is cut off. For example, ".PNG?v=2" becomes "PNG" and
        // then "png".
        if (extension.IndexOf('?') != -1)
        {
            extension = extension.Substring(0, extension.IndexOf('?'));
        }

        return extension.ToLower();
    }

    /// <summary>
    /// 复制目录，将srcPath目录的所有内容，复制到destPath目录中（注：复制后不会删除原目录）;目标目录(destPath)可以不存在
    /// </summary>
    /// <param name="srcPath">要复制的原始目录地址</param>
    /// <param name="destPath">复制到的目标目录</param>
    public static void CopyDirectory(string srcPath, string destPath)
    {
        // Creating the target first means destPath may be missing. Each recursive call repeats
        // this for its own subfolder.
        if (!Directory.Exists(destPath))
        {
            Directory.CreateDirectory(destPath);
        }

        var di = new DirectoryInfo(srcPath);
        var fileinfo = di.GetFileSystemInfos(); //获取目录下（不包含子目录）的文件和子目录
        foreach (FileSystemInfo fsInfo in fileinfo)
        {
            if (fsInfo is DirectoryInfo) //判断是否文件夹
            {
                if (!Directory.Exists(destPath + @"\" + fsInfo.Name))
                {
                    Directory.CreateDirectory(destPath + @"\" + fsInfo.Name); //目标目录下不存在此文件夹即创建子文件夹
                }

                CopyDirectory(fsInfo.FullName, destPath + @"\" + fsInfo.Name); //递归调用复制子文件夹
            }
            else
            {
                // A file of the same name in the target is overwritten. Nothing is caught here, so
                // a failure stops the copy partway through.
                File.Copy(fsInfo.FullName, destPath + @"\" + fsInfo.Name, true); //不是文件夹即复制文件，true表示可以覆盖同名文件
            }
        }
    }

    /// <summary>
    /// 检查驱动器
    /// </summary>
    /// <param name="checkDriver"></param>
    /// <returns></returns>
    public static bool CheckDrives(string checkDriver)
    {
        // The match is exact and case-sensitive against strings in the form "C:\", so "C:" or
        // "c:\" returns false.
        return Directory.GetLogicalDrives().Any(d => d == checkDriver);
    }

    /// <summary>
    /// 获取文件夹大小
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    public static long GetDirectoryFileSize(DirectoryInfo dir)
    {
        // 判断文件夹是否还存在
        if (!dir.Exists)
        {
            return 0;
        }

        // 定义一个临时变量
        long len = 0;
        // Each recursive call has its own catch, so an unreadable subfolder adds only what it
        // counted before it failed.
        try
        {
            // 先将directoryInfo类型的大小算好
            foreach (FileInfo fileInfo in dir.GetFiles())
            {
                len += fileInfo.Length;
            }

            // 判断是否有文件夹
            DirectoryInfo[] dirInfo = dir.GetDirectories();
            foreach (DirectoryInfo directoryInfo in dirInfo)
            {
                len += GetDirectoryFileSize(directoryInfo);
            }

            return len;
        }
        catch (Exception e)
        {
            // Returns the partial total summed before the exception rather than 0.
            Log.Error(e.Message, e);
            return len;
        }
    }

    /// <summary>
    /// 删除所有文件
    /// </summary>
    /// <param name="path"></param>
    public static void DeleteDirectory(string path)
    {
        // One try wraps the whole loop, so the first failure stops the remaining deletions. The
        // folder itself is kept.
        try
        {
            var directory = new DirectoryInfo(path);
            foreach (var fileSys in directory.GetFileSystemInfos())
            {
                if (fileSys is DirectoryInfo)
                {
                    var subDirectory = new DirectoryInfo(fileSys.FullName);
                    subDirectory.Delete(true);
                }
                else
                {
                    File.Delete(fileSys.FullName);
                }
            }
        }
        catch (Exception e)
        {
            Log.Debug(e.Message, e);
        }
    }

    public static bool IsFile(string filePath)
    {
        try
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            // FileInfo.Exists is false for a directory, so a folder path returns false. A path
            // that throws also returns false through the catch.
            var file = new FileInfo(filePath);
            return file.Exists;
        }
        catch (Exception e)
        {
            Log.Debug(e.Message, e);
            return false;
        }
    }

    /// <summary>
    /// 清空文件夹中的文件，sub为true时递归清空子文件夹（跳过名称含"$"或"Boot"的文件夹），文件夹本身不会被删除
    /// </summary>
    /// <param name="strDir"></param>
    /// <param name="sub"></param>
    public static void ClearFolder(string strDir, bool sub = false)
    {
        if (!Directory.Exists(strDir))
        {
            return;
        }

        var dirinfo = new DirectoryInfo(strDir);
        var fileinfo = dirinfo.GetFiles(); //返回目录中所有文件
        try
        {
            foreach (var fsInfo in fileinfo)
            {
                // Each file has its own try, so one locked file does not stop the rest from being
                // deleted.
                try
                {
                    File.Delete(fsInfo.FullName);
                }
                catch (Exception e)
                {
                    Log.Debug(e.Message, e);
                }
            }

            // Subfolders are entered only when sub is true. Each call deletes its own files before
            // it visits its subfolders.
            if (dirinfo.GetDirectories().Length != 0 & sub)
            {
                foreach (DirectoryInfo folderinfo in dirinfo.GetDirectories())
                {
                    if (!folderinfo.ToString().Contains("$") && !folderinfo.ToString().Contains("Boot"))
                    {
                        ClearFolder(dirinfo + "\\" + folderinfo, sub);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Log.Debug(e.Message, e);
        }
    }

    /// <summary>
    /// 打开文件
    /// </summary>
    /// <param name="filePath"></param>
    public static void OpenFile(string filePath)
    {
        ProcessUtil.AsyncRunApp(filePath, "", "", true);
    }

    /// <summary>
    /// Reports a file as in use when it cannot be opened with the given access and sharing. With
    /// the default FileShare.None, any other open handle makes the open fail.
    /// </summary>
    public static bool FileIsUsed(string fileFullName, FileAccess fileAccess = FileAccess.ReadWrite,
        FileShare fileShare = FileShare.None)
    {
        bool ret = false;

        if (!File.Exists(fileFullName))
        {
            // A file that does not exist counts as not in use.
            ret = false;
        }
        else
        {
            FileStream fileStream = null;
            try
            {
                fileStream = File.Open(fileFullName, FileMode.Open, fileAccess, fileShare);
                ret = false;
            }
            catch (IOException)
            {
                ret = true;
            }
            catch (Exception)
            {
                // Any other failure, such as access denied, also counts as in use.
                ret = true;
            }
            finally
            {
                // The handle opened for the test is closed, so the check itself does not leave the
                // file locked.
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        return ret;
    }
}
