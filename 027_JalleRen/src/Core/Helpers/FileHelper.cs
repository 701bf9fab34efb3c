using System.IO;

namespace JalleRen.Core.Helpers
{
    /// <summary>
    /// 本地文件辅助类
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 本地已下载文件的路径：文件不在时，取同名的新格式文件（.ppt 对 .pptx，.doc 对 .docx）
        /// </summary>
        public static string GetLocalPptPath(string path)
        {
            if (!File.Exists(path) && File.Exists(path + "x"))
            {
                return path + "x";
            }
            return path;
        }
    }
}
