/*
 * Per-student report for one testing, built only from a testing id, which the single constructor
 * requires. Properties without a JsonProperty attribute keep their PascalCase names in JSON, while
 * the others use the camelCase keys given.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 学生个人报告四合一
    /// </summary>
    public class StudentReport4Mobile
    {
        public string TestingId { get; set; }

        /// <summary>
        /// 作答轨迹
        /// </summary>
        public AggregationResult AggregationResult { get; set; }

        /// <summary>
        /// 掌握程度
        /// </summary>
        public List<object> LevelResults { get; set; }

        /// <summary>
        /// 课堂表现
        /// </summary>
        [JsonProperty("evaluations")]
        public List<NameAndValue<string>> Evaluations { get; set; }

        /// <summary>
        /// 选项人数统计报告
        /// </summary>
        [JsonProperty("optionReports")]
        public List<OptionReport> OptionReports { get; set; }

        /// <summary>
        /// 大块试卷报告
        /// </summary>
        [JsonProperty("studentQuestionReports")]
        public List<StudentQuestionReport> StudentQuestionReports { get; set; } = new List<StudentQuestionReport>();

        /// <summary>
        /// Only the per-question report list starts non-null; the other collections stay null until
        /// a caller assigns them.
        /// </summary>
        public StudentReport4Mobile(string testingId)
        {
            TestingId = testingId;
        }
    }
}
