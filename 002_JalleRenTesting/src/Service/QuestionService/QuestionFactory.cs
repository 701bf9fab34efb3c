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
        public static AbstractQuestion BuildQuestion(QuestionTag questionTag, bool isAiAnswer = false, ReviewType reviewType = ReviewType.Objective)
        {
            // Speaking tags are routed here before composite, so a composite of speaking items
            // keeps its speaking grading.
            switch (questionTag)
            {
                case QuestionTag.SingleChoiceQuestion:
                    return new SingleChoiceQuestion();
                case QuestionTag.MultiChoiceQuestion:
                    return new MultipleChoiceQuestion();
                case QuestionTag.JudgementQuestion:
                    return new JudgementQuestion();
                case QuestionTag.BlankFillQuestion:
                    // Fill-in questions reviewed subjectively are graded as subjective, so no
                    // auto-check is applied.
                    if (reviewType == ReviewType.Subjective)
                    {
                        return new SubjectiveQuestion();
                    }
                    else
                    {
                        return new BlankFillQuestion();
                    }
                case QuestionTag.SubjectiveQuestion:
                    // isAiAnswer picks AI grading for subjective questions only; other tags ignore
                    // it.
                    if (isAiAnswer)
                    {
                        return new AIQuestion();
                    }
                    else
                    {
                        return new SubjectiveQuestion();
                    }
                case QuestionTag.SpecialSpeakingQuestion:
                case QuestionTag.FollowComprehensivelyQuestion:
                case QuestionTag.FollowReadingCommunicationQuestion:
                case QuestionTag.FollowReadingQuestion:
                    return new SpeakingQuestion();
                case QuestionTag.VoteQuestion:
                    return new VoteQuestion();
                case QuestionTag.CompositeQuestion:
                    return new NormalCompositeQuestion();
                // Unknown tags fall back to subjective grading, which only records submission.
                default:
                    return new SubjectiveQuestion();
            }
        }
    }
}
