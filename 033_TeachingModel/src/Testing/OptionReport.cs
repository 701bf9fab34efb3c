/*
 * Per-option statistics for a question. Each option report holds the students who chose that
 * option, their count and rate, and whether the option is a correct answer. Each per-student row
 * carries the student's score, online and answered state and per-item answer states. A comparer
 * treats two rows as the same student when their student ids match, for use with distinct or set
 * operations.
 */
using System.Collections.Generic;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 选项人数统计报告
    /// </summary>
    public class OptionReport
    {
        /// <summary>
        /// 选项名称
        /// </summary>
        public string optionName { get; set; }

        /// <summary>
        /// 选项描述
        /// </summary>
        public string optionDesc { get; set; }

        /// <summary>
        /// 是否正确答案
        /// </summary>
        public bool correctAnswer { get; set; }

        /// <summary>
        /// 选择该选项的学生
        /// </summary>
        public List<OptionStudent> optionStudents { get; set; }

        /// <summary>
        /// 学生人数
        /// </summary>
        public int studentCount { get; set; }

        /// <summary>
        /// 比例
        /// </summary>
        public double rate { get; set; }
    }

    /// <summary>
    /// 选项对应的学生
    /// </summary>
    public class OptionStudent
    {
        public string studentId { get; set; }

        public string studentName { get; set; }

        public double correctRate { get; set; }

        public double score { get; set; }

        public string storageId { get; set; }

        public bool online { get; set; }

        public bool answered { get; set; }

        public List<StudentAnswerState> studentAnswers { get; set; }

        public SubjectiveAnswerType subjectiveAnswerType { get; set; }
    }

    /// <summary>
    /// 按学生Id比较
    /// </summary>
    public class OptionStudentEquality : IEqualityComparer<OptionStudent>
    {
        public bool Equals(OptionStudent x, OptionStudent y)
        {
            // Compares only studentId with ordinal string equality and ignores every other field,
            // so two rows for one student with different scores count as equal.
            return x.studentId == y.studentId;
        }

        public int GetHashCode(OptionStudent obj)
        {
            // The hash uses the same studentId as Equals, so equal rows land in the same bucket; a
            // row whose studentId is null throws NullReferenceException here.
            return obj.studentId.GetHashCode();
        }
    }

    /// <summary>
    /// 学生作答状态
    /// </summary>
    public class StudentAnswerState
    {
        public string name { get; set; }

        public string value { get; set; }

        public AnswerStatus status { get; set; }
    }
}
