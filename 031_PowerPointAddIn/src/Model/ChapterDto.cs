/*
 * Describes a textbook chapter as a tree node: Children holds its sub-chapters, and IsExpanded,
 * IsSelected and Visibility carry tree-view state alongside the server fields.
 */
using System.Collections.Generic;
using System.Windows;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 教材章节
    /// </summary>
    public class ChapterDto
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public string Name { get; set; }

        public int Ordinal { get; set; }

        public int Depth { get; set; }

        public string Type { get; set; }

        public int TextbookId { get; set; }

        /// <summary>
        /// 从根到本章节的 Id 路径，如“1/3/7/”
        /// </summary>
        public string CataLogPath { get; set; }

        /// <summary>
        /// Starts as an empty list, so a leaf chapter can be walked without a null check.
        /// </summary>
        public List<ChapterDto> Children { get; set; } = new List<ChapterDto>();

        public bool IsExpanded { get; set; }

        public bool IsSelected { get; set; }

        public Visibility Visibility { get; set; }

        public string CreateTime { get; set; }

        public string UpdateTime { get; set; }
    }
}
