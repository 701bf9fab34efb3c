/*
 * Derives a QuestionSmallType from either a big type plus a choice kind or from a question tag,
 * and falls back to SINGLE when nothing matches.
 */
using System;

namespace JalleRen.Model.Testing.Enum
{
    public class QuestionTypeUtil
    {
        /// <summary>
        /// 根据问题属性获取问题的详细类型
        /// </summary>
        /// <param name="bigType"></param>
        /// <param name="choiceQuestionType"></param>
        /// <returns></returns>
        public static QuestionSmallType SubdivideQuestionType(QuestionBigType bigType, ChoiceQuestionType choiceQuestionType)
        {
            switch (bigType)
            {
                case QuestionBigType.Choice:
                    switch (choiceQuestionType)
                    {
                        case ChoiceQuestionType.Single: return QuestionSmallType.SINGLE;
                        case ChoiceQuestionType.Multiple: return QuestionSmallType.MULTIPLE;
                    }
                    // A Choice whose choice kind is neither Single nor Multiple, such as a cast
                    // value of 5, breaks out here and gets SINGLE.
                    break;
                case QuestionBigType.Judgement:
                    return QuestionSmallType.JUDGEMENT;
                case QuestionBigType.Subjective:
                    return QuestionSmallType.SUBJECTIVE;
            }
            return QuestionSmallType.SINGLE;
        }

        public static QuestionSmallType ConvertToQuestionType(QuestionTag questionTag)
        {
            switch (questionTag)
            {
                case QuestionTag.CHOICE:
                    return QuestionSmallType.SINGLE;
                case QuestionTag.MULTI_CHOICE:
                    return QuestionSmallType.MULTIPLE;
                case QuestionTag.JUDGE:
                    return QuestionSmallType.JUDGEMENT;
                // UNDEFINE (-1) is the only tag mapped to SUBJECTIVE.
                case QuestionTag.UNDEFINE:
                        return QuestionSmallType.SUBJECTIVE;
                // Only CHOICE, MULTI_CHOICE, JUDGE and UNDEFINE are mapped explicitly. BLANK_FILL,
                // WRITING, SELF_VOTES and every other tag become SINGLE.
                default:
                    return QuestionSmallType.SINGLE;
            }
        }
    }
}
