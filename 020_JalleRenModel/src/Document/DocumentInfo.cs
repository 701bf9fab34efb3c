/*
 * Describes one textbook material entry by user, version, course, textbook and catalog, with its
 * title, source, material ID and ordinal.
 */
namespace JalleRen.Model.Document
{
    /// <summary>
    /// 教材文档
    /// </summary>
    public class DocumentInfo
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int VersionId { get; set; }
        public int CourseId { get; set; }
        public int TextbookId { get; set; }
        public int CatalogId { get; set; }
        public string CatalogPath { get; set; }
        public string MaterialType { get; set; }
        /// <summary>
        /// Nullable, so an entry may have no parent.
        /// </summary>
        public int? ParentId { get; set; }
        public string Title { get; set; }
        public string MaterialSource { get; set; }
        public int MaterialId { get; set; }
        public int Ordinal { get; set; }
        /// <summary>
        /// A plain long; its time unit is set by whoever fills it.
        /// </summary>
        public long CreatedTime { get; set; }
    }
}
