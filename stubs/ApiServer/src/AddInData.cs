// Stand-in for the product's web API: what it holds for the PowerPoint add-in, read from data.json (the
// subjects, the teachers' lesson folders and lessons, textbooks and their chapters, the platform's resources
// and questions with their prices, lesson storage per user), and what it keeps at run time.
using System.Collections.Generic;

namespace Stubs.WebApi
{
    public partial class ApiData
    {
        /// <summary>The answer of ibook/app-version, the add-in's latest version.</summary>
        public ClientVersionInfo AddInVersion { get; set; }
        public List<Organization> Organizations { get; set; } = new List<Organization>();
        public List<Stage> Stages { get; set; } = new List<Stage>();
        public List<LessonFolder> Folders { get; set; } = new List<LessonFolder>();
        public List<Lesson> Lessons { get; set; } = new List<Lesson>();
        public List<TextbookVersion> Versions { get; set; } = new List<TextbookVersion>();
        public List<Textbook> Textbooks { get; set; } = new List<Textbook>();
        public List<Chapter> Chapters { get; set; } = new List<Chapter>();
        /// <summary>The textbook and chapter each teacher last chose for a course.</summary>
        public List<UserTextbook> UserTextbooks { get; set; } = new List<UserTextbook>();
        public List<PlatformResource> Resources { get; set; } = new List<PlatformResource>();
        public List<QuestionType> QuestionTypes { get; set; } = new List<QuestionType>();
        public List<Question> Questions { get; set; } = new List<Question>();
        /// <summary>user id → bytes of lesson storage</summary>
        public Dictionary<string, long> Capacities { get; set; } = new Dictionary<string, long>();
    }

    /// <summary>A school: which of the add-in's permissions (TEACHER_RESOURCE, TEACHER_QUESTION) it has.</summary>
    public class Organization
    {
        public string Name { get; set; }
        public Dictionary<string, bool> Permissions { get; set; } = new Dictionary<string, bool>();
    }

    public class Stage
    {
        public int StageId { get; set; }
        public string StageName { get; set; }
        public string StageCode { get; set; }
        public List<Course> Subjects { get; set; } = new List<Course>();
    }

    public class Course
    {
        public int Id { get; set; }
        public int CourseId { get; set; }
        public string Name { get; set; }
    }

    public class LessonFolder
    {
        public long Id { get; set; }
        public long ParentId { get; set; }
        public string UserId { get; set; }
        public int CourseId { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// A lesson of a teacher's store. Its file is a deck of Slides slides until one is uploaded; the
    /// local-archive record of its MaterialId holds the file's hash.
    /// </summary>
    public class Lesson
    {
        public long Id { get; set; }
        public string UserId { get; set; }
        public int CourseId { get; set; }
        public long FolderId { get; set; }
        public string Title { get; set; }
        public string Extension { get; set; }
        public int MaterialId { get; set; }
        public int Slides { get; set; }
        public string CreateTime { get; set; }
        public string ModifyTime { get; set; }
        /// <summary>The key of its file in the stand-in's OSS store once it has one.</summary>
        public string FileKey { get; set; }
    }

    public class TextbookVersion
    {
        public int Id { get; set; }
        public int CourseId { get; set; }
        public string Name { get; set; }
    }

    public class Textbook
    {
        public int Id { get; set; }
        public int CourseId { get; set; }
        public int VersionId { get; set; }
        public string Name { get; set; }
        public string Volume { get; set; }
    }

    public class Chapter
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public int TextbookId { get; set; }
        public string Name { get; set; }
        public int Ordinal { get; set; }
    }

    public class UserTextbook
    {
        public string UserId { get; set; }
        public int CourseId { get; set; }
        public int TextbookId { get; set; }
        public int? CatalogId { get; set; }
    }

    /// <summary>
    /// A resource of the platform's library. Price in fen; 0 is free. Level: 1 free, 2 normal, 3 special,
    /// 4 premium.
    /// </summary>
    public class PlatformResource
    {
        public long ArchiveId { get; set; }
        public string Title { get; set; }
        public string Extension { get; set; }
        public int CourseId { get; set; }
        public int TextbookId { get; set; }
        public int ChapterId { get; set; }
        /// <summary>COURSE_WARE_V4 or PAPER_V4</summary>
        public string Category { get; set; }
        public string Level { get; set; }
        public long Price { get; set; }
        public int Slides { get; set; }
        public int DownloadTimes { get; set; }
        public string UpdateTime { get; set; }
    }

    public class QuestionType
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public int CourseId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A question of the platform's bank. Price in fen; 0 is free.</summary>
    public class Question
    {
        public long Id { get; set; }
        public int CourseId { get; set; }
        public int ChapterId { get; set; }
        public string Type { get; set; }
        /// <summary>EASIEST, EASY, NORMAL, HARDER or HARDEST</summary>
        public string Difficulty { get; set; }
        public int Year { get; set; }
        public int Views { get; set; }
        public string Stem { get; set; }
        public string Answer { get; set; }
        public string Explanation { get; set; }
        public long Price { get; set; }
    }

    /// <summary>An order of resources or questions; Status stays ORDER_CREATED until the order is paid.</summary>
    public class PayOrder
    {
        public string OrderNo { get; set; }
        public string UserId { get; set; }
        /// <summary>"type|id" of each item, type empty for a resource, ZUJUAN_QUESTION for a question</summary>
        public List<string> Items { get; set; } = new List<string>();
        public long Amount { get; set; }
        public string Title { get; set; }
        public string Status { get; set; }
    }
}
