/*
 * Broad question kinds; only Choice is refined by ChoiceQuestionType into a QuestionSmallType.
 */
using System.ComponentModel;

namespace Teaching.Model.Testing.Enum
{
    public enum QuestionBigType
    {
        [Description("选择题")]
        Choice,

        [Description("判断题")]
        Judgement,

        [Description("主观题")]
        Subjective
    }
}
