/*
 * Deletes or copies a path that may be either a file or a directory, checking which it is first; a
 * path that is neither is ignored without error. Copying a directory walks it recursively:
 * CopyFolder copies its files and, for each subdirectory, calls back into CopyFile, which
 * dispatches to CopyFolder again.
 */
using System;
using System.IO;

namespace Lecture.Update.Core.Helpers
{
    /// <summary>
    /// 文件及文件夹帮助类
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 删除文件及文件夹
        /// </summary>
        /// <param name="destinationAbsolutePath"></param>
        public static void DeleteFile(string destinationAbsolutePath)
        {
            // 目录是否存在
            if (Directory.Exists(destinationAbsolutePath))
            {
                // The recursive flag removes the whole tree, including files in nested subfolders.
                Directory.Delete(destinationAbsolutePath, true);
            }
            else if (File.Exists(destinationAbsolutePath))  // 文件是否存在
            {
                File.Delete(destinationAbsolutePath);
            }
        }

        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="sourceDire">原文件夹</param>
        /// <param name="destDire">目标文件夹</param>
        private static void CopyFolder(string sourceDire, string destDire)
        {
            if (Directory.Exists(sourceDire))
            {
                if (!Directory.Exists(destDire))
                {
                    Directory.CreateDirectory(destDire);
                }
                var directoryInfo = new DirectoryInfo(sourceDire);
                //复制文件
                foreach (var item in directoryInfo.GetFiles())
                {
                    string temDire = item.FullName;
                    // The target path is built by textual substitution, e.g. source C:\a,
                    // destination D:\b and file C:\a\x.dll give D:\b\x.dll, so sourceDire has to
                    // be spelled the same way as the FullName values beneath it.
                    string temStr = temDire.Replace(sourceDire, destDire);
                    File.Copy(temDire, temStr, true);
                }//复制文件夹
                foreach (var item in directoryInfo.GetDirectories())
                {
                    string temDire = item.FullName;
                    string temStr = temDire.Replace(sourceDire, destDire);
                    Directory.CreateDirectory(temStr);
                    CopyFile(temDire, temStr);
                }
            }
        }

        /// <summary>
        /// 复制文件或者文件夹
        /// </summary>
        /// <param name="currentPath"></param>
        /// <param name="destinationAbsolutePath"></param>
        public static void CopyFile(string currentPath, string destinationAbsolutePath)
        {
            // 目录是否存在
            if (Directory.Exists(currentPath))
            {
                CopyFolder(currentPath, destinationAbsolutePath);
            }
            //文件是否存在
            else if (File.Exists(currentPath))
            {
                // Copies a single file, overwriting any existing file; here the destination is a
                // file path, not a folder.
                File.Copy(currentPath, destinationAbsolutePath, true);
            }
        }

    }
}
