/*
 * Describes prepare-lesson folders as a tree, with Children for sub-folders and IsExpanded and
 * IsSelected for tree-view state. TempFolderDto repeats the same members as a separate type, and
 * its instances carry their own expansion and selection state.
 */
using System.Collections.Generic;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 备课文件夹
    /// </summary>
    public class FolderDto
    {
        public long Id { get; set; }

        public long ParentId { get; set; }

        public string ParentPath { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// 从根开始的全名，如“我的备课资料>文件夹”
        /// </summary>
        public string FullName { get; set; }

        public int Depth { get; set; }

        /// <summary>
        /// Starts empty, so leaf folders need no null check.
        /// </summary>
        public List<FolderDto> Children { get; set; } = new List<FolderDto>();

        public bool IsExpanded { get; set; }

        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// 保存备课时选择的目标文件夹（文件夹树的副本）
    /// </summary>
    public class TempFolderDto
    {
        public long Id { get; set; }

        public long ParentId { get; set; }

        public string ParentPath { get; set; }

        public string Title { get; set; }

        public string FullName { get; set; }

        public int Depth { get; set; }

        public List<TempFolderDto> Children { get; set; } = new List<TempFolderDto>();

        public bool IsExpanded { get; set; }

        public bool IsSelected { get; set; }
    }
}
