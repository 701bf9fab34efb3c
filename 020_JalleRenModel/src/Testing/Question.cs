using JalleRen.Model.Testing.Enum;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 课题
    /// </summary>
    public class Question
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 题号
        /// </summary>
        public int QuestionNo { get; set; }

        /// <summary>
        /// 题目分组，题型划分
        /// </summary>
        public QuestionTag QuestionTag { get; set; }

        /// <summary>
        /// 选项数量
        /// </summary>
        public int ChoiceCount { get; set; }

        /// <summary>
        /// 课题图片Url
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// 标准答案列表
        /// </summary>
        public IEnumerable<string> Answers { get; set; }

        /// <summary>
        /// Joins the answers with no separator, so ["A","C"] gives "AC"; null Answers gives an
        /// empty string.
        /// </summary>
        public string AnswerStr { get { if (Answers != null) { return string.Join("", Answers); } return string.Empty; } }

    }
}
