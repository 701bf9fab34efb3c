/*
 * Class-level report for mobile clients, holding average dimension values as name/value strings, a
 * score distribution and a list of excellent students. Json.NET attributes give every property a
 * camelCase key. Each excellent student is built through its constructor, which passes the score
 * through a rounding helper before storing it.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using Teaching.Common.Utils;

namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 班级报告四合一
    /// </summary>
    public class ClassReport4Mobile
    {
        /// <summary>
        /// 试卷id
        /// </summary>
        [JsonProperty("testingId")]
        public string TestingId { get; set; }

        /// <summary>
        /// 班级平均维度
        /// </summary>
        [JsonProperty("classAvgDimension")]
        public List<NameAndValue<string>> ClassAvgDimension { get; set; }

        /// <summary>
        /// 班级分数分布
        /// </summary>
        [JsonProperty("classScoreDistribution")]
        public List<ScoreDistribute> ClassScoreDistribution { get; set; }

        /// <summary>
        /// 优秀学生评价
        /// </summary>
        [JsonProperty("excellentStudents")]
        public List<ExcellentStudent> ExcellentStudents { get; set; }
    }

    /// <summary>
    /// 优秀学生评价
    /// </summary>
    public class ExcellentStudent
    {
        [JsonProperty("studentId")]
        public string StudentId { get; set; }

        [JsonProperty("studentName")]
        public string StudentName { get; set; }

        [JsonProperty("photoUrl")]
        public string PhotoUrl { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }

        /// <summary>
        /// When photoUrl is omitted it becomes an empty string, not null.
        /// </summary>
        public ExcellentStudent(string studentId, string studentName, double score, string photoUrl = "")
        {
            this.StudentId = studentId;
            this.StudentName = studentName;
            // The score is stored as returned by MathUtil.RoundToNegative with 1 as the second
            // argument, not as passed in, so readers always see that processed value.
            this.Score = Teaching.Common.Utils.MathUtil.RoundToNegative(score, 1);
            this.PhotoUrl = photoUrl;
        }
    }
}
