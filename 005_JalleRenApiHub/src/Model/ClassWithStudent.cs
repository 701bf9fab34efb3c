/*
 * Plain data holder for a class with its grade fields, organization id, a StudentNum count and its
 * Student list; nothing here keeps StudentNum equal to the list's length.
 */
namespace JalleRen.ApiHub.Model
{
    using System.Collections.Generic;

    public class ClassWithStudent
    {
        public int Id { get; set; }
        public int Code { get; set; }
        public string Name { get; set; }
        public int GradeId { get; set; }
        public int MetaGradeId { get; set; }
        public string GradeName { get; set; }
        public int OrganizationId { get; set; }
        public int StudentNum { get; set; }
        public IEnumerable<Student> Students { get; set; }

    }
}
