/*
 * Class report for mobile: testing id, class average per dimension as name and value strings,
 * score distribution bands and a list of excellent students, all under camel-case JSON keys.
 */
using JalleRen.Core.Util;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 移动端班级报告Model
    /// </summary>
    public class ClassReport4Mobile
    {
        [JsonProperty("testingId")]
        public string TestingId { get; set; }

        /// <summary>
        /// 班级平均维度
        /// </summary>
        [JsonProperty("classAvgDimension")]
        public List<NameAndValue<string>> ClassAvgDimension { get; set; }

        /// <summary>
        /// 班级得分分布
        /// </summary>
        [JsonProperty("classScoreDistribution")]
        public List<ScoreDistribute> ClassScoreDistribution { get; set; }

        /// <summary>
        /// 本次优秀学生
        /// </summary>
        [JsonProperty("excellentStudents")]
        public List<ExcellentStudent> ExcellentStudents { get; set; }
    }

    /// <summary>
    /// 优良好学生
    /// </summary>
    public class ExcellentStudent
    {
        [JsonProperty("studentId")]
        public string StudentId { get; set; }

        [JsonProperty("studentName")]
        public string StudentName { get; set; }

        [JsonProperty("photoUrl")]
        public string PhotoUrl { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        [JsonProperty("score")]
        public double Score { get; set; }

        /// <summary>
        /// The only constructor takes the values directly; with no parameterless one, Json.NET
        /// builds instances through it, matching parameters to properties by name. photoUrl
        /// defaults to an empty string.
        /// </summary>
        public ExcellentStudent(string studentId, string studentName, double score, string photoUrl = "")
        {
            StudentId = studentId;
            StudentName = studentName;
            // The raw score is not stored as given: it first passes through
            // MathUtil.RoundToNegative with 1 as the second argument.
            Score = MathUtil.RoundToNegative(score, 1);
            PhotoUrl = photoUrl;
        }
    }
}
