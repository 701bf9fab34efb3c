/*
 * Describes a lecture material node with type, MIME, ordering and duration. ChildList nests
 * further Lecture objects, forming a tree that can be arbitrarily deep. Enum-like fields such as
 * MaterialTypeEnum are plain strings, so unrecognised values bind without failing.
 */
using System.Collections.Generic;

namespace Teaching.ApiHub.Model.Lecture
{
    public class Lecture
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string ResourceType { get; set; }
        public string Extension { get; set; }
        public string Mime { get; set; }
        public string MaterialTypeEnum { get; set; }
        public string MaterialSourceEnum { get; set; }
        public string CreateTime { get; set; }
        /// <summary>
        /// Ordinal is an int, and nothing here sorts by it, so ordering is left to the caller.
        /// </summary>
        public int Ordinal { get; set; }
        public string MaterialId { get; set; }
        /// <summary>
        /// Stays null when no children are given, so code walking the tree should check it before
        /// recursing.
        /// </summary>
        public List<Lecture> ChildList { get; set; }
        /// <summary>
        /// 试题类型
        /// </summary>
        public string PaperTypeEnum { get; set; }
        /// <summary>
        /// 是否不需要转码(项目上传服务器)
        /// </summary>
        public bool QbmCustom { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string ServiceType { get; set; }
        /// <summary>
        /// 转码状态
        /// </summary>
        public string Provider { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// 是否是试卷
        /// </summary>
        public bool CanTest { get; set; }
        /// <summary>
        /// 是否显示子目录
        /// </summary>
        public bool IsShowChildren { get; set; }
        /// <summary>
        /// 是否已被选择
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// 资源时长
        /// </summary>
        public double Duration { get; set; }

    }
}
