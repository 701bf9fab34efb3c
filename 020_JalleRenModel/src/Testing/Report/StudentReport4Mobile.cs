/*
 * Student report for mobile: aggregated result, level results as untyped objects, subjective
 * evaluations, option reports and per-question reports for one testing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 移动端学生报告Model
    /// </summary>
    public class StudentReport4Mobile
    {
        /// <summary>
        /// No JsonProperty here or on AggregationResult and LevelResults, so these keep their
        /// Pascal-case names under default serializer settings, unlike the camel-case keys below.
        /// </summary>
        public string TestingId { get; set; }

        /// <summary>
        /// 聚合唯独信息（计算维度，优秀优良好）
        /// </summary>
        public AggregationResult AggregationResult { get; set; }

        /// <summary>
        /// 能力层级维度信息
        /// </summary>
        public List<object> LevelResults { get; set; }

        /// <summary>
        /// 主观试题维度批阅报告
        /// </summary>
        [JsonProperty("evaluations")]
        public List<NameAndValue<string>> Evaluations { get; set; }

        /// <summary>
        /// 选择题回答报告
        /// </summary>
        [JsonProperty("optionReports")]
        public List<OptionReport> OptionReports { get; set; }

        /// <summary>
        /// 试卷题目信息报告
        /// </summary>
        [JsonProperty("studentQuestionReports")]
        public List<StudentQuestionReport> StudentQuestionReports { get; set; } = new List<StudentQuestionReport>();

        /// <summary>
        /// Only StudentQuestionReports starts as an empty list; the other lists stay null until
        /// set.
        /// </summary>
        public StudentReport4Mobile(string testingId)
        {
            TestingId = testingId;
        }
    }
}
