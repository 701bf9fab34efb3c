using System.ComponentModel;

namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// Used with QuestionBigType.Choice to pick SINGLE or MULTIPLE.
    /// </summary>
    public enum ChoiceQuestionType
    {
        /// <summary>
        /// 单选
        /// </summary>
        [Description("单选")]
        Single,

        /// <summary>
        /// 多选
        /// </summary>
        [Description("多选")]
        Multiple,
    }
}
