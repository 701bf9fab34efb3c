using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 提交普通题目答案
    /// </summary>
    public class SubmitAnswerDto
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 测评ID，如果是课堂互动，则是互动课堂(classroom)的ID
        /// </summary>
        public string TestingId { get; set; }

        /// <summary>
        /// 题目ID
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 大题号
        /// </summary>
        public string QuestionNo { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 学生作答
        /// </summary>
        public string StudentAnswerText { get; set; }

        /// <summary>
        /// Not marked with StringEnumConverter, so it serializes as a number unless global settings
        /// say otherwise.
        /// </summary>
        public QuestionTag QuestionTag { get; set; }

        public AnswerStatus Status { get; set; }

        /// <summary>
        /// 是否课堂问答题
        /// </summary>
        public bool IsClassQuestion { get; set; }

        /// <summary>
        /// 是否AI发起的答题
        /// </summary>
        public bool IsAIAnswer { get; set; }

        /// <summary>
        /// 批阅类型
        /// </summary>
        public ReviewType ReviewType { get; set; } = ReviewType.QUESTION_REVIEW;
    }
}
