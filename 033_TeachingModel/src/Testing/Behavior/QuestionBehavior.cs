/*
 * Models a class-wide question session for behavior analysis. ClassQuestionBehavior holds
 * per-question statistics and per-student records, and each ClassQuestionBehaviorStatistic holds
 * aggregate counts plus every student's answer. ClassQuestionStudentAnswer derives its display
 * state from an online flag and an AnswerStatus when constructed. QuestionStatistic later flattens
 * a statistic by reading StatisticData and its OptionChosenStudents.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using Teaching.Model.Testing.Enum;
using Teaching.Model.Testing.Report;

namespace Teaching.Model.Testing.Behavior
{
    public class ClassQuestionBehavior
    {
        /// <summary>
        /// 课堂ID
        /// </summary>
        public string ClassroomId { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public string CurriculumId { get; set; }

        /// <summary>
        /// 主屏Capture Url
        /// </summary>
        public string ScreenQuestionUrl { get; set; }

        /// <summary>
        /// ClassroomQuestionId
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 是否分组
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public int ClassId { get; set; }

        public List<ClassQuestionBehaviorStatistic> ClassroomQuestions { get; set; }
        public List<ClassQuestionStatisticStudent> Students { get; set; }

        /// <summary>
        /// Sets only the three ids; both lists stay null and IsGroup stays false until assigned.
        /// With no parameterless constructor, Json.NET would deserialize through this one, matching
        /// its parameters to JSON names.
        /// </summary>
        public ClassQuestionBehavior(string classroomId, string curriculumId, string id)
        {
            ClassroomId = classroomId;
            CurriculumId = curriculumId;
            Id = id;
        }
    }

    /// <summary>
    /// 班级课堂题目-行为分析统计
    /// </summary>
    public class ClassQuestionBehaviorStatistic
    {
        /// <summary>
        /// 主屏ClassroomQuestionId
        /// </summary>
        public string ScreenQuestionId { get; set; }
        /// <summary>
        /// 题序
        /// </summary>
        public string Index { get; set; }
        /// <summary>
        /// 题目类型
        /// </summary>
        public QuestionSmallType ScreenQuestionType { get; set; }

        /// <summary>
        /// Set from the choiceCount constructor argument; it stays 0 when the parameterless
        /// constructor is used.
        /// </summary>
        public int ChoiceCount { get; set; }

        /// <summary>
        /// 正确答案
        /// </summary>
        public string CorrectAnswer { get; set; }

        /// <summary>
        /// 统计类型
        /// </summary>
        public ClassQuestionBehaviorStatisticData StatisticData { get; set; }

        /// <summary>
        /// 各个学生的具体答题信息
        /// </summary>
        public List<ClassQuestionStudentAnswer> StudentAnswers { get; set; }

        /// <summary>
        /// Leaves StatisticData and StudentAnswers null. QuestionStatistic's constructor
        /// dereferences StatisticData and its OptionChosenStudents, so both must be set before
        /// conversion.
        /// </summary>
        public ClassQuestionBehaviorStatistic() { }

        public ClassQuestionBehaviorStatistic(string questionId, string index, QuestionSmallType questionType, int choiceCount)
        {
            ScreenQuestionId = questionId;
            Index = index;
            ScreenQuestionType = questionType;
            ChoiceCount = choiceCount;
        }
    }

    /// <summary>
    /// 班级问题统计
    /// </summary>
    public class ClassQuestionBehaviorStatisticData
    {
        /// <summary>
        /// 正确率
        /// </summary>
        public double CorrectRate { get; set; }
        /// <summary>
        /// 答对人数
        /// </summary>
        public int PerfectStudentCount { get; set; }
        /// <summary>
        /// 部分正确
        /// </summary>
        public int PartialStudentCount { get; set; }
        /// <summary>
        /// 答错
        /// </summary>
        public int FaultStudentCount { get; set; }
        /// <summary>
        /// 已提交
        /// </summary>
        public int SubmittedCount { get; set; }
        /// <summary>
        /// 未提交
        /// </summary>
        public int NotSubmittedCount { get; set; }

        /// <summary>
        /// Each entry pairs an OptionName with the students who chose it; QuestionStatistic copies
        /// these students as id and name pairs.
        /// </summary>
        public List<OptionChosenStudent> OptionChosenStudents { get; set; }
    }

    /// <summary>
    /// Adds answer timing stamps, an answer state and review tallies to the inherited student id
    /// and name.
    /// </summary>
    public class ClassQuestionStatisticStudent : StudentSimpleDto
    {
        public long AnswerStartStamp { get; set; }
        public long AnswerEndStamp { get; set; }
        public ClassQuestionAnswerStatus AnswerState { get; set; }

        //点评次数
        public int AnswerCount { get; set; }
        //半错次数
        public int PartialCount { get; set; }
        //全对次数
        public int PerfectCount { get; set; }
        //全错次数
        public int FaultCount { get; set; }
    }

    /// <summary>
    /// 班级课堂题目-学生答题的信息
    /// </summary>
    public class ClassQuestionStudentAnswer
    {
        /// <summary>
        /// 主屏Classroom questionId
        /// </summary>
        public string ScreenQuestionId { get; set; }
        public string StudentId { get; set; }

        /// <summary>
        /// 答题的结果
        /// </summary>
        public string StudentAnswer { get; set; }
        /// <summary>
        /// 答题结果类型
        /// </summary>
        public ClassQuestionAnswerStatus AnswerState { get; set; }

        /// <summary>
        /// 是否客观题目
        /// </summary>
        public bool Objective { get; set; }

        /// <summary>
        /// Leaves every field at its default, so AnswerState is CORRECT because that value is 0.
        /// </summary>
        public ClassQuestionStudentAnswer()
        {}
        
        /// <summary>
        /// AnswerState is computed from online and status rather than passed in directly.
        /// </summary>
        public ClassQuestionStudentAnswer(string questionId, string studentId, string stuAnswer, bool objective, bool online, AnswerStatus status)
        {
            ScreenQuestionId = questionId;
            StudentId = studentId;
            StudentAnswer = stuAnswer;
            Objective = objective;
            AnswerState = TranslateStatus(online, status);
        }
        
        /// <summary>
        /// Offline takes precedence over any status: online false gives OFFLINE even with PERFECT.
        /// When online, PARTIAL, FAULT and PERFECT map to PARTIAL_CORRECT, ERROR and CORRECT. Every
        /// other status (UNANSWER, UNMARK and ANSWER) falls to NOTSUBMITED, so an answered but
        /// unmarked question reads as not submitted.
        /// </summary>
        private ClassQuestionAnswerStatus TranslateStatus(bool online, AnswerStatus status)
        {
            if (!online) return ClassQuestionAnswerStatus.OFFLINE;
            switch (status)
            {
                case AnswerStatus.PARTIAL:
                    return ClassQuestionAnswerStatus.PARTIAL_CORRECT;
                case AnswerStatus.FAULT:
                    return ClassQuestionAnswerStatus.ERROR;
                case AnswerStatus.PERFECT:
                    return ClassQuestionAnswerStatus.CORRECT;
                default:
                    return ClassQuestionAnswerStatus.NOTSUBMITED;
            }
        }
    }
}
