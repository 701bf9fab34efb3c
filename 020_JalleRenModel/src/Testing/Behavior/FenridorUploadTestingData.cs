/*
 * Builds the upload payload for a class question. UploadQuestionData holds the classroom and
 * curriculum IDs, the correct answer, the screen question type and URL, a QuestionStatistic and a
 * StudentAnswerStatus for each student. Each type here has a constructor that copies from its
 * QuestionBehavior counterpart: QuestionStatistic from ClassQuestionBehaviorStatistic,
 * QuestionOptionReport from OptionChosenStudent and Student from StudentSimpleDto. Because of
 * this, one call converts a whole statistic tree.
 */
using System;
using System.Collections.Generic;
using JalleRen.Model.Testing.Report;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JalleRen.Model.Testing.Behavior
{
    public class QuestionStatistic
    {
        public string CorrectAnswer;
        public double CorrectRate = 0;
        public int NotSubmittedCount = 0;
        public int SubmittedCount = 0;
        public List<QuestionOptionReport> OptionChosenStudents = new List<QuestionOptionReport>();

        public QuestionStatistic()
        {
        }

        /// <summary>
        /// 转发统计数据
        /// </summary>
        /// <param name="statistic">课堂提问统计数据</param>
        public QuestionStatistic(ClassQuestionBehaviorStatistic statistic)
        {
            CorrectAnswer = statistic.CorrectAnswer;
            CorrectRate = statistic.StatisticData.CorrectRate;
            NotSubmittedCount = statistic.StatisticData.NotSubmittedCount;
            SubmittedCount = statistic.StatisticData.SubmittedCount;
            // Reads statistic.StatisticData and its OptionChosenStudents list directly, so both
            // must be non-null. Each option is converted and appended in source order.
            statistic.StatisticData.OptionChosenStudents.ForEach(o =>
            {
                OptionChosenStudents.Add(new QuestionOptionReport(o));
            });
        }

        /// <summary>
        /// 课堂提问 学生选择的选项
        /// </summary>
        public class QuestionOptionReport
        {
            public string OptionName;

            public List<Student> Students = new List<Student>();

            public QuestionOptionReport()
            {
            }

            public QuestionOptionReport(OptionChosenStudent option)
            {
                OptionName = option.OptionName;
                // option.Students must be non-null as well; each student's ID and name are copied
                // in order.
                option.Students.ForEach(s =>
                {
                    Students.Add(new Student(s));
                });
            }
        }

        public class Student
        {
            public string StudentId;
            public string StudentName;

            public Student()
            {
            }

            public Student(StudentSimpleDto stu)
            {
                StudentId = stu.Id;
                StudentName = stu.Name;
            }
        }
    }

    public class StudentAnswerStatus
    {
        /// <summary>
        /// Serialized as the member name, such as PARTIAL_CORRECT, rather than as its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AnswerStates AnswerState;

        /// <summary>
        /// The names match ClassQuestionAnswerStatus, because the conversion below parses by name;
        /// OFFLINE alone has no match.
        /// </summary>
        public enum AnswerStates
        {
            CORRECT,
            ERROR,
            PARTIAL_CORRECT,
            NOTSUBMITED
        }

        public string StudentAnswer;
        public string StudentId;

        public string AnswerUrl;

        public bool Objective;

        public StudentAnswerStatus()
        {
        }

        public StudentAnswerStatus(ClassQuestionStudentAnswer ans)
        {
            // Converts by enum name; OFFLINE, which has no member here, is taken as NOTSUBMITED.
            AnswerStates state;
            AnswerState = System.Enum.TryParse(ans.AnswerState.ToString(), out state) ? state : AnswerStates.NOTSUBMITED;
            StudentAnswer = ans.StudentAnswer;
            StudentId = ans.StudentId;
            // AnswerUrl is filled from ans.StudentAnswer, the same source as StudentAnswer.
            AnswerUrl = ans.StudentAnswer;
            Objective = ans.Objective;
        }
    }

    public class UploadQuestionData
    {
        public string ClassroomId;
        public string CorrectAnswer;
        public string CurriculumId;

        /// <summary>
        /// Starts as "SINGLE", the same text as the QuestionSmallType.SINGLE name, until a caller
        /// overwrites it.
        /// </summary>
        public string ScreenQuestionType = "SINGLE";
        public string ScreenQuestionUrl;

        public QuestionStatistic StatisticData;

        public List<StudentAnswerStatus> StudentAnswers = new List<StudentAnswerStatus>();
    }
}
