/*
 * Describes one lecture resource with its type, source, file extension, MIME type, ordering and
 * duration. ChildList nests further Lecture items, so a result forms a tree.
 */
using System.Collections.Generic;

namespace JalleRen.ApiHub.Model.Lecture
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

        public int Ordinal { get; set; }

        public string MaterialId { get; set; }

        /// <summary>
        /// The list uses the same type, so walking a result must descend level by level; Json.NET
        /// leaves it null when the key is absent. IsShowChildren and IsChecked are plain flags that
        /// nothing in this class ties to the children.
        /// </summary>
        public List<Lecture> ChildList { get; set; }

        public string PaperTypeEnum { get; set; }

        public bool QbmCustom { get; set; }

        public string ServiceType { get; set; }

        public string Provider { get; set; }

        public string CategoryName { get; set; }

        public bool CanTest { get; set; }

        public bool IsShowChildren { get; set; }

        public bool IsChecked { get; set; }

        public double Duration { get; set; }
    }
}
