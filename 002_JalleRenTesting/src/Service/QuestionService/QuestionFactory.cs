/*
 * Maps a question tag to the handler that grades it and groups students for its report. Two tags
 * depend on extra inputs: blank-fill switches on the review type, and writing switches on the AI
 * flag. A new handler instance is created on every call.
 */
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    /// <summary>
    /// 题型工厂
    /// </summary>
    class QuestionFactory
    {
        /// <summary>
        /// 题型工厂
        /// </summary>
        /// <param name="questionTag">题型</param>
        /// <param name="isAiAnswer"></param>
        /// <param name="reviewType"></param>
        /// <returns></returns>
        public static AbstractQuestion BuildQuestion(QuestionTag questionTag, bool isAiAnswer = false, ReviewType reviewType = ReviewType.QUESTION_REVIEW)
        {
            switch (questionTag)
            {
                case QuestionTag.CHOICE:
                    return new SingleChoiceQuestion();
                case QuestionTag.MULTI_CHOICE:
                    return new MultipleChoiceQuestion();
                case QuestionTag.JUDGE:
                    return new JudgementQuestion();
                case QuestionTag.BLANK_FILL:
                    // Manual-review blank-fill questions are reported like subjective ones, as
                    // answered or unanswered, instead of being graded by BlankFillQuestion.
                    if (reviewType == ReviewType.MANUAL)
                    {
                        return new SubjectiveQuestion();
                    }
                    else
                    {
                        return new BlankFillQuestion();
                    }
                case QuestionTag.WRITING:
                    // isAiAnswer only affects WRITING. Its default of false sends writing
                    // questions to SubjectiveQuestion.
                    if (isAiAnswer)
                    {
                        return new AIQuestion();
                    }
                    else
                    {
                        return new SubjectiveQuestion();
                    }
                // All four speaking tags share one handler; these are the same four tags
                // QuestionHelper.IsSpeakingQuestion checks.
                case QuestionTag.SPEAKING_DIALOG:
                case QuestionTag.CLASS_SPEAKING_PASSAGES:
                case QuestionTag.CLASS_SPEAKING_DIALOG:
                case QuestionTag.SPEAKING_WORD:
                    return new SpeakingQuestion();
                case QuestionTag.SELF_VOTES:
                    return new VoteQuestion();
                case QuestionTag.NORMAL_COMPOSITE:
                    return new NormalCompositeQuestion();
                // Tags without a case, composite tags other than NORMAL_COMPOSITE among them, get
                // SubjectiveQuestion's answered/unanswered grouping.
                default:
                    return new SubjectiveQuestion();
            }
        }
    }
}
