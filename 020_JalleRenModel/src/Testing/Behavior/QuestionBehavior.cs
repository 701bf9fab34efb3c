/*
 * Records a class question session. ClassQuestionBehavior ties the classroom, curriculum and
 * session ID to a list of per-question statistics and to the participating students. Each
 * ClassQuestionBehaviorStatistic holds one screen question's type, choice count, correct answer,
 * student answers and aggregate counts. ClassQuestionStudentAnswer turns an online flag and a
 * marking status into the answer state that the upload model later converts by name.
 */
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using System;
using System.Collections.Generic;

namespace JalleRen.Model.Testing.Behavior
{
    public class ClassQuestionBehavior
    {
        public string ClassroomId { get; set; }
        public string CurriculumId { get; set; }
        public string ScreenQuestionUrl { get; set; }
        public string Id { get; set; }
        public bool IsGroup { get; set; }
        public int ClassId { get; set; }
        public List<ClassQuestionBehaviorStatistic> ClassroomQuestions { get; set; }
        //参与课堂提问的学生
        public List<ClassQuestionStatisticStudent> Students { get; set; }

        /// <summary>
        /// Only the three IDs are set here; ClassroomQuestions and Students stay null until
        /// assigned, IsGroup stays false and ClassId stays 0.
        /// </summary>
        public ClassQuestionBehavior(string classroomId, string curriculumId, string id)
        {
            ClassroomId = classroomId;
            CurriculumId = curriculumId;
            Id = id;
        }
    }

    public class ClassQuestionBehaviorStatistic
    {
        public string ScreenQuestionId { get; set; }
        public string Index { get; set; }
        public QuestionSmallType ScreenQuestionType { get; set; }
        public int ChoiceCount { get; set; }
        public string CorrectAnswer { get; set; }
        public List<ClassQuestionStudentAnswer> StudentAnswers { get; set; }
        public ClassQuestionBehaviorStatisticData StatisticData { get; set; }

        public ClassQuestionBehaviorStatistic()
        {
        }

        /// <summary>
        /// Leaves CorrectAnswer, StudentAnswers and StatisticData null. QuestionStatistic's
        /// converting constructor reads StatisticData, so that must be filled before conversion.
        /// </summary>
        public ClassQuestionBehaviorStatistic(string questionId, string index, QuestionSmallType questionType, int choiceCount)
        {
            ScreenQuestionId = questionId;
            Index = index;
            ScreenQuestionType = questionType;
            ChoiceCount = choiceCount;
        }
    }

    public class ClassQuestionBehaviorStatisticData
    {
        public double CorrectRate { get; set; }
        public int PerfectStudentCount { get; set; }
        public int PartialStudentCount { get; set; }
        public int FaultStudentCount { get; set; }
        public int SubmittedCount { get; set; }
        public int NotSubmittedCount { get; set; }
        public List<OptionChosenStudent> OptionChosenStudents { get; set; }
    }

    //参与课堂提问的学生表达对象，继承学生简单表达对象
    public class ClassQuestionStatisticStudent : StudentSimpleDto
    {
        /// <summary>
        /// Raw long stamps; their unit is set by whoever fills them.
        /// </summary>
        public long AnswerStartStamp { get; set; }
        public long AnswerEndStamp { get; set; }
        /// <summary>
        /// Uses the same five-value status as single answers, including OFFLINE.
        /// </summary>
        public ClassQuestionAnswerStatus AnswerState { get; set; }
        public int AnswerCount { get; set; }
        public int PartialCount { get; set; }
        public int PerfectCount { get; set; }
        public int FaultCount { get; set; }
    }

    //单个学生的作答情况
    public class ClassQuestionStudentAnswer
    {
        public string ScreenQuestionId { get; set; }
        public string StudentId { get; set; }
        public string StudentAnswer { get; set; }
        public ClassQuestionAnswerStatus AnswerState { get; set; }
        public bool Objective { get; set; }

        public ClassQuestionStudentAnswer()
        {
        }


        /// <summary>
        /// AnswerState is computed once here from online and status; it is not recomputed later.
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
        /// 转换学生提交答案的状态
        /// </summary>
        /// <param name="online"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private ClassQuestionAnswerStatus TranslateStatus(bool online, AnswerStatus status)
        {
            // The online check comes first, so an offline student whose answer was marked PERFECT
            // is still reported as OFFLINE.
            if (!online)
            {
                return ClassQuestionAnswerStatus.OFFLINE;
            }
            switch (status)
            {
                case AnswerStatus.PARTIAL: return ClassQuestionAnswerStatus.PARTIAL_CORRECT;
                case AnswerStatus.FAULT: return ClassQuestionAnswerStatus.ERROR;
                case AnswerStatus.PERFECT: return ClassQuestionAnswerStatus.CORRECT;
                // UNANSWER, UNMARK and ANSWER all land here, so an answered but unmarked
                // submission also reads as NOTSUBMITED.
                default: return ClassQuestionAnswerStatus.NOTSUBMITED;
            }
        }
    }
}
