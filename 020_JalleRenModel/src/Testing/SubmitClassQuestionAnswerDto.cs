/*
 * Answer submission for class questions that adds the subjective answer type to SubmitAnswerDto.
 */
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 课堂问答题
    /// </summary>
    public class SubmitClassQuestionAnswerDto : SubmitAnswerDto
    {
        public SubjectiveAnswerType AnswerType { get; set; }
    }
}
