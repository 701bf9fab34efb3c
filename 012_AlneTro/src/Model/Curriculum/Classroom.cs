/*
 * Describes a classroom session with its attached curriculum, plus the id pair returned after
 * creating a curriculum. Classroom links a teacher and a class to a status and one Curriculum. All
 * times are kept as unparsed strings, so any ordering or comparison of them is textual unless a
 * caller parses them.
 */
namespace AlneTro.Model.Curriculum
{
    public class Classroom
    {
        public string Id { get; set; }
        public string TeacherId { get; set; }
        public int ClassId { get; set; }
        public string Status { get; set; }
        public string CreateTime { get; set; }
        public Curriculum Curriculum { get; set; }
    }
    public class Curriculum
    {
        /// <summary>
        /// Starts at -1 rather than 0 when nothing assigns it, so code that tests for an unassigned
        /// curriculum must compare against -1.
        /// </summary>
        public int Id { get; set; } = -1;
        public string ClassroomId { get; set; }
        public string Name { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public int SubjectId { get; set; }
        public string SubjectName { get; set; }
        public int CourseId { get; set; }
        public string CourseName { get; set; }
        public int ClassId { get; set; }
        public string ClassName { get; set; }
        public int TextbookVersionId { get; set; }
        public string TextbookVersionName { get; set; }
        public int TextbookId { get; set; }
        public string TextbookName { get; set; }
        public int CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string CatalogPath { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public bool Overed { get; set; }
        public string CreateTime { get; set; }
        public string UpdateTime { get; set; }
        public string BeginTime { get; set; }
        public string EndTime { get; set; }
        public int Maximum { get; set; }
    }

    public class CurriculumCreateResult
    {
        public int Id { get; set; }
        public string ClassroomId { get; set; }
    }
}
