/*
 * Response of the checking interface: per question and sub-question number, a list of Result
 * entries each with a code, a numeric score and an AnswerStatus, bound to camel-case JSON keys.
 */
using JalleRen.Model.Testing.Enum;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 批改接口返回结果类
    /// </summary>
    public class MachineCheckResult
    {
        [JsonProperty("questionId")]
        public string QuestionId { get; set; }

        [JsonProperty("childrenQuestionNo")]
        public int ChildrenQuestionNo { get; set; }

        /// <summary>
        /// Stays null when the response has no "results" key.
        /// </summary>
        [JsonProperty("results")]
        public List<Result> Results { get; set; }
    }

    /// <summary>
    /// 批改结果
    /// </summary>
    public class Result
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }

        [JsonProperty("status")]
        public AnswerStatus Status { get; set; }
    }
}
