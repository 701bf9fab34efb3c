using Newtonsoft.Json;
using System.Collections.Generic;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 客户端自动判题数据穿
    /// </summary>
    public class CheckAnswerDto
    {
        /// <summary>
        /// 题目id
        /// </summary>
        [JsonProperty("questionId")]
        public string QuestionId { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [JsonProperty("gmtModified")]
        public string GmtModified { get; set; }

        /// <summary>
        /// 子题号
        /// </summary>
        [JsonProperty("childrenQuestionNo")]
        public int ChildrenQuestionNo { get; set; }

        /// <summary>
        /// Question type kept as a plain string here, not the QuestionTag enum used elsewhere.
        /// </summary>
        [JsonProperty("questionTag")]
        public string QuestionTag { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        [JsonProperty("courseId")]
        public int CourseId { get; set; }

        /// <summary>
        /// 自动判题的标准答案列表
        /// </summary>
        [JsonProperty("studentAnswers")]
        public List<NameAndAnswer> StudentAnswers { get; set; }
    }

    /// <summary>
    /// 答案结构
    /// </summary>
    public class NameAndAnswer
    {
        /// <summary>
        /// 小题题号 如1、2
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 填空题判题，这里为标准答案
        /// 标准答案
        /// </summary>
        [JsonProperty("value")]
        public string StandardAnswer { get; set; }

        /// <summary>
        /// 学生答案
        /// </summary>
        [JsonProperty("answer")]
        public string StudentAnswer { get; set; }

        /// <summary>
        /// 选择题判题，选项描述
        /// </summary>
        [JsonProperty("desc")]
        public string Desc { get; set; }

        /// <summary>
        /// 扩展字段（特殊公式题型）
        /// </summary>
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
