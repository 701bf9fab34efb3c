/*
 * Describes textbook editions and volumes. A volume points at its course and its edition by Id,
 * and UserTextBookDto records the textbook in use, an optional catalog position, and the nested
 * volume.
 */
namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 教材版本
    /// </summary>
    public class MivevoVersionDto
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// 教材（册）
    /// </summary>
    public class MivevoTextbookDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int CourseId { get; set; }

        public int VersionId { get; set; }

        /// <summary>
        /// 册别，如“七年级上册”
        /// </summary>
        public string Volume { get; set; }
    }

    /// <summary>
    /// 用户使用的教材
    /// </summary>
    public class UserTextBookDto
    {
        /// <summary>
        /// 如 SYNC_TEACHING
        /// </summary>
        public string Type { get; set; }

        public int TextbookId { get; set; }

        /// <summary>
        /// Nullable: it is null when no catalog Id is present, instead of 0.
        /// </summary>
        public int? CatalogId { get; set; }

        public MivevoTextbookDto Textbook { get; set; }
    }

    /// <summary>
    /// 教材所属版本
    /// </summary>
    public class VersionTextbookDto
    {
        public int VersionId { get; set; }
    }
}
