/*
 * Four question types produced by QuestionTypeUtil from broad kinds or tags.
 */
namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 测试的问题类型
    /// </summary>
    public enum QuestionSmallType
    {
        SINGLE,
        MULTIPLE,
        JUDGEMENT,
        SUBJECTIVE
    }
}
