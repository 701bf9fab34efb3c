using Microsoft.Office.Tools;
using JalleRen.Core.Model;
using PowerPointAddIn.TaskPane;

namespace PowerPointAddIn
{
    /// <summary>
    /// 一个 PowerPoint 窗口的运行时信息：它的任务窗格，以及窗口中文档对应的备课
    /// </summary>
    public class RunTimeInfo
    {
        public MainUC MainUC { get; set; }

        public CustomTaskPane TaskPane { get; set; }

        /// <summary>
        /// 窗口中文档对应的备课 Id，0 为新文档
        /// </summary>
        public long CurrLectureId { get; set; }

        /// <summary>
        /// 备课的归档文件，Hash 为上次保存的文件 MD5
        /// </summary>
        public ArchiveDto CurrArchive { get; set; }

        /// <summary>
        /// 任务窗格已为登录用户初始化
        /// </summary>
        public bool IsInitMain { get; set; }
    }
}
