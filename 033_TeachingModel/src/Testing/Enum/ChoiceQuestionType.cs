/*
 * Distinguishes single-answer from multiple-answer choice questions for SubdivideQuestionType.
 */
using System.ComponentModel;

namespace Teaching.Model.Testing.Enum
{
    public enum ChoiceQuestionType
    {
        [Description("单选")]
        Single,

        [Description("多选")]
        Multiple
    }
}
