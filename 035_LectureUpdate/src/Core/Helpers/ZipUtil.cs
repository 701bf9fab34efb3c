/*
 * Extracts an update package into a target folder and reports progress and failures through
 * MvvmLight messages. UnZip first checks the file's .zip extension, deletes the target folder,
 * then extracts each entry in order, sending a ChangeProgressMessage for each file. Any exception
 * logs the error, sends a ChangeDescMessage carrying false and removes the target folder again.
 * Entry names are read with the GB2312 encoding set in the static constructor.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Encoding = System.Text.Encoding;

namespace Lecture.Update.Core.Helpers
{
    class ZipUtil
    {
        /// <summary>
        /// zip解压功能(解压压缩文件到指定目录)
        /// </summary>
        /// <param name="filePath">待解压的zip文件</param>
        /// <param name="decompressionPath">解压目标目录</param>
        public static bool UnZip(string filePath, string decompressionPath)
        {
            try
            {
                // Only the extension is tested, so the file's content is first checked when
                // ZipFile opens it.
                if (!IsZipValid(filePath))
                {
                    App.Log.Error("未能获得正确的解压文件：" + filePath);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new KeyValuePair<bool, string>(false, "未能获得正确的解压文件"), "ChangeDescMessage");
                    return false;
                }

                //并清空升级文件
                if (Directory.Exists(decompressionPath))
                    Directory.Delete(decompressionPath, true);
                using (ZipFile zipFile = new ZipFile(filePath, encodeing))
                {
                    int pos = 0;
                    int totalCount = zipFile.Entries.Count();
                    var folderName = Path.GetFileNameWithoutExtension(filePath);

                    foreach (ZipEntry theEntry in zipFile)
                    {
                        string mostOuterFolderPath = decompressionPath;
                        // Entries at the archive root go into a folder named after the zip file;
                        // e.g. a.dll from update.zip lands in the target's update\a.dll, while
                        // bin/b.dll lands in the target's bin\b.dll.
                        if (!theEntry.FileName.Contains("/"))
                        {
                            mostOuterFolderPath = Path.Combine(mostOuterFolderPath, folderName);
                        }
                        pos++;
                        theEntry.Extract(mostOuterFolderPath);
                        // Rounded to two decimals before scaling: entry 1 of 3 gives 0.33 × 100 =
                        // 33, and the last entry gives 100.
                        var progress = Math.Round(pos * 1.0 / totalCount, 2) * 100;
                        if (!theEntry.IsDirectory)
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new KeyValuePair<double, string>(progress, " 正在更新文件：" + theEntry.FileName.Split('/').LastOrDefault()), "ChangeProgressMessage");
                        }
                        Console.WriteLine("当前输出文件：" + theEntry.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                App.Log.Error("解压文件失败：" + ex.Message, ex);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new KeyValuePair<bool, string>(false, "解压文件失败"), "ChangeDescMessage");
                //并清空升级文件
                if (Directory.Exists(decompressionPath))
                    Directory.Delete(decompressionPath, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文件类型验证
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsZipValid(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return false;
                }
                var fileInfo = new FileInfo(path);
                // The comparison is case-insensitive, e.g. PACKAGE.ZIP passes; a path with no
                // extension fails.
                return fileInfo.Extension.TrimStart('.').ToLower().Equals("zip");
            }
            catch (Exception ex)
            {
                App.Log.Error("验证文件类型失败：" + ex.Message, ex);
                return false;
            }
        }

        private static Encoding encodeing = Encoding.Default;
        static ZipUtil()
        {
            encodeing = Encoding.Default;
            // The later assignment wins, so GB2312 is the encoding passed to ZipFile.
            encodeing = Encoding.GetEncoding("GB2312");
        }
    }
}
