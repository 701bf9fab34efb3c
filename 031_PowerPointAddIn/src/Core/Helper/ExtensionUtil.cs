/*
 * Groups file extensions into category keys and formats byte counts as readable sizes. The two
 * methods do not depend on each other or on any shared state.
 */
using System;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// 扩展工具类
    /// </summary>
    public static class ExtensionUtil
    {
        /// <summary>
        /// 标准化文件格式
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string GetNormExtension(string extension)
        {
            // The switch matches exactly and is case-sensitive, and the extension must not have a
            // leading dot. "DOCX" or ".docx" falls to "other". The keys "paper", "question" and
            // "basket" are not file extensions, yet they map to "paper".
            switch (extension)
            {
                case "doc":
                case "docx":
                case "rtf":
                    return "doc";
                case "pdf":
                    return "pdf";
                case "ppt":
                case "pptx":
                    return "ppt";
                case "xls":
                case "xlsx":
                    return "xls";
                case "flv":
                case "mp4":
                case "avi":
                case "wmv":
                case "mpg":
                case "mpeg":
                case "rm":
                case "rmvb":
                case "swf":
                    return "flv";
                case "mp3":
                case "wav":
                case "wma":
                case "mid":
                    return "mp3";
                case "gif":
                case "jpg":
                case "jpeg":
                case "png":
                    return "pic";
                case "rar":
                case "zip":
                    return "rar";
                case "paper":
                case "question":
                case "basket":
                    return "paper";
                default:
                    return "other";
            }
        }

        /// <summary>
        /// 获取文件大小单位
        /// </summary>
        /// <param name="value"></param>
        /// <param name="correctTo"></param>
        /// <returns></returns>
        public static string GetFileSizeName(string value, int correctTo = 3)
        {
            // Null, empty and the literal "0" all show as "--". Other zero spellings such as "00"
            // go on to the parse.
            if (string.IsNullOrEmpty(value) || value == "0")
                return "--";
            try
            {
                string[] sizes = { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
                int mulitples = 0;
                var size = Convert.ToInt64(value);
                // The unit index is the base-1024 logarithm, rounded down: 1536 bytes gives 1.058,
                // which becomes 1 (KB). A negative size produces NaN here, and Convert.ToInt32
                // throws, which ends in "--".
                mulitples = Convert.ToInt32(Math.Floor(Math.Log(size) / Math.Log(1024)));
                // correctTo caps the unit index. With the default of 3, two terabytes show as
                // "2048GB".
                if (mulitples > correctTo)
                    mulitples = correctTo;
                // Using the earlier example, 1536 / 1024 gives 1.5, so the result is "1.5KB". One
                // mebibyte gives 1, which formats as "1MB".
                double p = size / (Math.Pow(1024, mulitples));
                p = Math.Round(p, 2);
                string fileSize = p.ToString();
                int index = p.ToString().IndexOf(".00");
                if (index != -1)
                    fileSize = p.ToString().Substring(0, index);
                // The number is joined to the unit name with no space between them.
                return fileSize + sizes[mulitples];
            }
            catch (Exception e)
            {
                // Non-numeric input also lands here and shows as "--".
                ThreadCache.LogInfo.Error("获取网盘大小限制出错！", e);
                return "--";
            }
        }
    }
}
