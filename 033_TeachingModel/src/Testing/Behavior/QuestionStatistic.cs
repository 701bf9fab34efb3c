/*
 * Builds a flat, field-only copy of one question's statistic: correct answer, rate, submitted and
 * not-submitted counts, and, per option, the choosing students as id and name pairs. Perfect,
 * partial and fault counts are not carried over.
 */
using System.Collections.Generic;
using Teaching.Model.Testing.Behavior;
using Teaching.Model.Testing.Report;

namespace Teaching.Model.Testing.Behavior
{
    public class QuestionStatistic
    {
        public string CorrectAnswer;
        public double CorrectRate;
        public int NotSubmittedCount;
        public int SubmittedCount;
        public List<QuestionOptionReport> OptionChosenStudents = new List<QuestionOptionReport>();

        /// <summary>
        /// The lists start empty rather than null through their field initializers.
        /// </summary>
        public QuestionStatistic() { }
        /// <summary>
        /// Requires statistic, its StatisticData, OptionChosenStudents and every option's Students
        /// to be non-null; any null throws NullReferenceException. Entries are appended in source
        /// order, so option and student order is preserved.
        /// </summary>
        public QuestionStatistic(ClassQuestionBehaviorStatistic statistic)
        {
            CorrectAnswer = statistic.CorrectAnswer;
            CorrectRate = statistic.StatisticData.CorrectRate;
            NotSubmittedCount = statistic.StatisticData.NotSubmittedCount;
            SubmittedCount = statistic.StatisticData.SubmittedCount;
            statistic.StatisticData.OptionChosenStudents.ForEach(o => OptionChosenStudents.Add(new QuestionOptionReport(o)));
        }

        public class QuestionOptionReport
        {
            public string OptionName;
            public List<Student> Students = new List<Student>();

            public QuestionOptionReport() { }
            
            public QuestionOptionReport(OptionChosenStudent option)
            {
                OptionName = option.OptionName;
                option.Students.ForEach(s => Students.Add(new Student(s)));
            }
        }

        public class Student
        {
            public string StudentId;
            public string StudentName;

            public Student() { }
            public Student(StudentSimpleDto stu)
            {
                StudentId = stu.Id;
                StudentName = stu.Name;
            }
        }
    }
}
