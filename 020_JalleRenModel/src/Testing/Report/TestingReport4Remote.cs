/*
 * Shapes a test report for the backend. It holds class, grade, subject and test IDs, one
 * class-level BaseReport4Remote, one BaseReport4Remote per question, and knowledge-point
 * statistics. The property names are lowercase, so serializing them unchanged yields those exact
 * keys.
 */
using JalleRen.Model.Testing.Enum;
using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 后台提交的报告数据
    /// </summary>
    public class TestingReport4Remote
    {
        public int classId { get; set; }
        public int gradeId { get; set; }
        public int subjectId { get; set; }
        public int testingId { get; set; }
        public BaseReport4Remote classReport { get; set; }
        public List<BaseReport4Remote> questionReport { get; set; }
        public List<KnowledgePointStatistics4Remote> knowledgePointStatistics { get; set; }
    }

    public class KnowledgePointStatistics4Remote
    {
        public int knowledgePointId { get; set; }
        public string knowledgePointName { get; set; }
        public double level { get; set; }
        public int questionCount { get; set; }
        /// <summary>
        /// Carries a studentId, so each entry describes one student's level on one knowledge point.
        /// </summary>
        public string studentId { get; set; }
    }

    public class BaseReport4Remote
    {
        public int markedCount { get; set; }
        public int submitCount { get; set; }
        public int publishCount { get; set; }
        public int correctItem { get; set; }
        public int totalItem { get; set; }
        public int correctCount { get; set; }
        public int incorrectCount { get; set; }
        public int questionNo { get; set; }
        public string questionId { get; set; }
    }
}
