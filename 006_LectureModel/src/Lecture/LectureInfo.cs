/*
 * Holds one lecture material record as settable properties with no behaviour; the nullable
 * version, textbook, catalog and parent fields can be left unset, unlike the int user, course and
 * material ids.
 */
using System;

namespace Lecture.Model.Lecture
{
    /// <summary>
    /// Marks the type for .NET runtime serialization.
    /// </summary>
    [Serializable]
    public class LectureInfo
    {
        public long Id { get; set; }
        public int UserId { get; set; }
        public int? VersionId { get; set; }
        public int CourseId { get; set; }
        public int? TextbookId { get; set; }
        public int? CatalogId { get; set; }
        public string CatalogPath { get; set; }
        public string MaterialType { get; set; }
        public long? ParentId { get; set; }
        public string Title { get; set; }
        public string MaterialSource { get; set; }
        public int MaterialId { get; set; }
        public int Ordinal { get; set; }
    }
}
