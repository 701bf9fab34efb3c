/*
 * Request body for answer checking: one question, identified by id, modification time,
 * sub-question number, tag and course, plus a list of entries pairing each item's standard answer
 * with the student's answer under fixed camel-case JSON keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 批改请求传输参数
    /// </summary>
    public class CheckAnswerDto
    {
        [JsonProperty("questionId")]
        public string QuestionId { get; set; }

        [JsonProperty("gmtModified")]
        public string GmtModified { get; set; }

        [JsonProperty("childrenQuestionNo")]
        public int ChildrenQuestionNo { get; set; }

        [JsonProperty("questionTag")]
        public string QuestionTag { get; set; }

        [JsonProperty("courseId")]
        public int CourseId { get; set; }

        /// <summary>
        /// 学生答案列表
        /// </summary>
        [JsonProperty("studentAnswers")]
        public List<NameAndAnswer> StudentAnswers { get; set; }
    }

    public class NameAndAnswer
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key "value" maps to StandardAnswer here, so the standard answer travels as
        /// value and the student's answer as answer.
        /// </summary>
        [JsonProperty("value")]
        public string StandardAnswer { get; set; }

        [JsonProperty("answer")]
        public string StudentAnswer { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }

        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
