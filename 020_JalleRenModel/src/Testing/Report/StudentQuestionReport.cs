/*
 * One question's report entry, serialized with camel-case JSON keys.
 */
using JalleRen.Model.Testing.Enum;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// 单题状态数据
    /// </summary>
    public class StudentQuestionReport
    {
        [JsonProperty("questionId")]
        public string QuestionId { get; set; }
        [JsonProperty("questionNo")]
        public int QuestionNo { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new report serializes answers as [] rather than null.
        /// </summary>
        [JsonProperty("answers")]
        public List<StandardAnswer> Answers { get; set; } = new List<StandardAnswer>();

    }
}
