/*
 * Flat record of a student's identity, contact, school, stage, grade and class details. StudentNum
 * here is a string, unlike the int count of the same name on ClassWithStudent, and Status and
 * DayStudent are booleans.
 */
namespace JalleRen.ApiHub.Model
{
    /// <summary>
    /// 学生信息
    /// </summary>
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
        public string StageId { get; set; }
        public string StageName { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public int ClassId { get; set; }
        public string ClassName { get; set; }
        public string SchoolName { get; set; }
        public bool Status { get; set; }
        public string InitPassword { get; set; }
        public bool DayStudent { get; set; }
    }
}
