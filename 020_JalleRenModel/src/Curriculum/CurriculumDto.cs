/*
 * Carries the fields needed to create a curriculum for a class: class, subject, textbook version,
 * textbook and catalog IDs, plus catalog path, catalog name and a client ID. The parameterless
 * constructor leaves every field at its default so a caller or serializer can fill them one by
 * one. The other constructor sets every field except ClientId, which stays null until it is
 * assigned.
 */
using JalleRen.Model.EventTracking;

namespace JalleRen.Model.Curriculum
{
    public class CurriculumDto
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public int ClassId { get; set; }

        /// <summary>
        /// 科目ID
        /// </summary>
        public int SubjectId { get; set; }

        /// <summary>
        /// 教材ID(必传)
        /// </summary>
        public int TextbookVersionId { get; set; }

        /// <summary>
        /// 课本ID(必传)
        /// </summary>
        public int TextbookId { get; set; }

        /// <summary>
        /// 章节ID(必传)
        /// </summary>
        public int CatalogId { get; set; }

        /// <summary>
        /// 章节路径(必传)
        /// </summary>
        public string CatalogPath { get; set; }

        /// <summary>
        /// 章节名称
        /// </summary>
        public string CatalogName { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; }

        public CurriculumDto()
        {
        }

        /// <summary>
        /// The arguments follow the property order, with catalogPath before catalogName.
        /// </summary>
        public CurriculumDto(int classId
                           , int subjectId
                           , int textbookVersionId
                           , int textbookId
                           , int catalogId
                           , string catalogPath,string catalogName)
        {
            ClassId = classId;
            SubjectId = subjectId;
            TextbookVersionId = textbookVersionId;
            TextbookId = textbookId;
            CatalogId = catalogId;
            CatalogPath = catalogPath;
            CatalogName = catalogName;
        }
    }
}
