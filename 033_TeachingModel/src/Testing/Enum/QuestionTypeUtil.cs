/*
 * Maps two question type schemes onto QuestionSmallType. Both methods fall back to SINGLE when no
 * explicit case matches, so unmapped input returns SINGLE instead of throwing.
 */
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing.Enum
{
    public class QuestionTypeUtil
    {
        /// <summary>
        /// 将bigtype和Type合并为smalltype
        /// </summary>
        /// <param name="bigType"></param>
        /// <param name="choiceQuestionType"></param>
        /// <returns></returns>
        public static QuestionSmallType SubdivideQuestionType(QuestionBigType bigType, ChoiceQuestionType choiceQuestionType)
        {
            switch (bigType)
            {
                case QuestionBigType.Choice:
                    // choiceQuestionType is read only here; for Judgement or Subjective it is
                    // ignored, so (Judgement, Multiple) gives JUDGEMENT.
                    switch (choiceQuestionType)
                    {
                        case ChoiceQuestionType.Single:
                            return QuestionSmallType.SINGLE;
                        case ChoiceQuestionType.Multiple:
                            return QuestionSmallType.MULTIPLE;
                        // 不加default，让编译器来驱动枚举逻辑
                    }
                    // Reached only with a choice type outside Single and Multiple, such as a cast
                    // integer; control then leaves the switch and returns SINGLE below.
                    break;

                case QuestionBigType.Judgement:
                    return QuestionSmallType.JUDGEMENT;

                case QuestionBigType.Subjective:
                    return QuestionSmallType.SUBJECTIVE;

                    //不加default，让编译器来驱动枚举逻辑
            }
            // This is also the result for a bigType outside the three named values.
            return QuestionSmallType.SINGLE;
        }

        /// <summary>
        /// 转换为QuestionType(smalltype)
        /// </summary>
        /// <param name="questionTag"></param>
        /// <returns></returns>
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
                case QuestionTag.UNDEFINE:
                    return QuestionSmallType.SUBJECTIVE;
                // Catches every tag not listed above, so BLANK_FILL, WRITING, SELF_VOTES and
                // NORMAL_COMPOSITE all become SINGLE.
                default:
                    return QuestionSmallType.SINGLE;
            }
        }
    }
}
