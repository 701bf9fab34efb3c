/*
 * Data types for a class-teacher assignment: the lesson, class and stage it covers and the
 * subjects it includes. A Subject must be built with an id and a name; its Ordinal stays 0 until
 * it is set.
 */
using System.Collections.Generic;

namespace AlneTro.Model.Account
{
    public class ClassTeacher
    {
        public int ClassTeacherId { get; set; }

        public int LessonId { get; set; }

        public string LessonName { get; set; }

        public int ClassId { get; set; }

        public string ClassName { get; set; }

        public string StageId { get; set; }

        public List<Subject> Subjects { get; set; }

        public int Code { get; set; }
    }

    public class Subject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Ordinal { get; set; }

        public Subject(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
