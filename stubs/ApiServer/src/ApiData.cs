// Stand-in for the product's web API: the data the stand-in serves (users, classes, products, version),
// read from data.json beside the program, and the records it keeps at run time.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.WebApi
{
    /// <summary>
    /// What the stand-in holds from its data file. Tests may change it before or between calls
    /// (lock ApiServer.Gate while the server runs).
    /// </summary>
    public partial class ApiData
    {
        public int TokenLifetimeSeconds { get; set; } = 7200;
        public ClientVersionInfo Version { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        public List<ClassInfo> Classes { get; set; } = new List<ClassInfo>();
        public List<Archive> Archives { get; set; } = new List<Archive>();
        public List<UpdatePackage> UpdatePackages { get; set; } = new List<UpdatePackage>();

        public static ApiData Load(string path)
        {
            return JsonConvert.DeserializeObject<ApiData>(File.ReadAllText(path));
        }

        /// <summary>
        /// data.json from the program's folder (for a test, the test's output folder, where the build copies it).
        /// </summary>
        public static ApiData LoadDefault()
        {
            return Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
        }
    }

    public class User
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string MivevoId { get; set; }
        public string InitPassword { get; set; }
        public string OrganizationName { get; set; }
        public string Phone { get; set; }
        public string AvatarUrl { get; set; }
        /// <summary>Paid services; none unless the data holds them.</summary>
        public List<Product> Products { get; set; } = new List<Product>();
        /// <summary>Learn beans (学豆) the user holds: the lesson client's reward points.</summary>
        public int LearnBeans { get; set; }
        /// <summary>End of the user's client benefit (milliseconds since 1970, UTC); null without one.</summary>
        public long? ClientBenefitEndDate { get; set; }
    }

    /// <summary>
    /// A product-details entry. Dates are milliseconds since 1970 (UTC).
    /// </summary>
    public class Product
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public long StartDate { get; set; }
        public long EndDate { get; set; }
        public string StageId { get; set; }
        public string ProductRank { get; set; }
        /// <summary>e.g. "EKT"</summary>
        public string ProductType { get; set; }
        public string Trail { get; set; }
        public string LiveService { get; set; }
        /// <summary>e.g. "EKT_CXB", "EKT_HDB"</summary>
        public string EktProductEnum { get; set; }

        public int LeftDay => Math.Max(0, (int)Math.Ceiling((EndDate - ApiServer.NowMilliseconds()) / 86400000.0));
    }

    public class ClassInfo
    {
        public int Id { get; set; }
        public int Code { get; set; }
        public string Name { get; set; }
        public int GradeId { get; set; }
        public int MetaGradeId { get; set; }
        public string GradeName { get; set; }
        public string StageId { get; set; }
        public int OrganizationId { get; set; }
        public List<ClassTeacher> Teachers { get; set; } = new List<ClassTeacher>();
        public List<Student> Students { get; set; } = new List<Student>();
    }

    public class ClassTeacher
    {
        public string UserId { get; set; }
        public List<SubjectInfo> Subjects { get; set; } = new List<SubjectInfo>();
    }

    public class SubjectInfo
    {
        public int SubjectId { get; set; }
        public string SubjectName { get; set; }
    }

    public class Student
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string StudentNum { get; set; }
        public string FullName { get; set; }
        public string Alias { get; set; }
        public string Phone { get; set; }
        public string Sex { get; set; }
        public string Initial { get; set; }
        public string Face { get; set; }
        public bool Status { get; set; }
        public bool DayStudent { get; set; }
    }

    /// <summary>
    /// A local-archive record: the server's note of a material's file, found by MaterialId.
    /// </summary>
    public class Archive
    {
        public int Id { get; set; }
        public string MaterialId { get; set; }
        public string UserId { get; set; }
        public int XfsId { get; set; }
        public string BizType { get; set; }
        public string FileName { get; set; }
        public string Title { get; set; }
        public string Storage { get; set; }
        public string Path { get; set; }
        public string FileSize { get; set; }
        public string Extension { get; set; }
        public string Hash { get; set; }
        public bool Deleted { get; set; }
        public long GmtCreate { get; set; }
        public long GmtModified { get; set; }
    }

    /// <summary>
    /// The answer of ibook/version.
    /// </summary>
    public class ClientVersionInfo
    {
        public int Id { get; set; }
        public string Identity { get; set; }
        public string AppType { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public double PackageSize { get; set; }
        public string Version { get; set; }
        public string MinVersion { get; set; }
        public string PrivacyPolicy { get; set; }
        public string PrivacyPolicyVersion { get; set; }
        public string Code { get; set; }
        public string UpdateDescription { get; set; }
        /// <summary>None, Package or Difference.</summary>
        public string UpdateType { get; set; }
    }

    public class Session
    {
        public string UserId { get; set; }
        public DateTime ExpiresAt { get; set; }
    }

    public class ClassroomRecord
    {
        public string Id { get; set; }
        public string TeacherId { get; set; }
        public int ClassId { get; set; }
        /// <summary>"OPENING" until finished, then "FINISHED".</summary>
        public string Status { get; set; }
        public string CreateTime { get; set; }
        public CurriculumRecord Curriculum { get; set; }
    }

    public class CurriculumRecord
    {
        public int Id { get; set; }
        public string ClassroomId { get; set; }
        public string Name { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public int SubjectId { get; set; }
        public string SubjectName { get; set; }
        public int ClassId { get; set; }
        public string ClassName { get; set; }
        public int TextbookVersionId { get; set; }
        public int TextbookId { get; set; }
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
        public string ClientId { get; set; }
    }

    public class Feedback
    {
        /// <summary>The signed-in user who posted it.</summary>
        public string AccountId { get; set; }
        /// <summary>The JSON posted: user_id, source_id, type, content, role.</summary>
        public JObject Body { get; set; }
    }
}
