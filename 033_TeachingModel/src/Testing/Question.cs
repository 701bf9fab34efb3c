/*
 * Models one question together with its selected answers, exposing those answers both as a
 * sequence and as one joined string.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 试题
    /// </summary>
    public class Question
    {
        /// <summary>
        /// Question UUID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 题号
        /// </summary>
        public int QuestionNo { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public QuestionTag QuestionTag { get; set; }

        /// <summary>
        /// 选项个数
        /// </summary>
        public int ChoiceCount { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// Concatenates the answers with no separator, so ["A","C"] gives "AC"; a null sequence
        /// gives an empty string, and the sequence is enumerated again on every read.
        /// </summary>
        public string AnswerStr
        {
            get
            {
                if (Answers != null)
                { return string.Join("", Answers); }

                return string.Empty;
            }
        }

        /// <summary>
        /// 选择答案列表
        /// </summary>
        public IEnumerable<string> Answers { get; set; }
    }
}
