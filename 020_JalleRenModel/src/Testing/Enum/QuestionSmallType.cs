/*
 * Fine-grained question types produced by QuestionTypeUtil from big types or tags.
 */
namespace JalleRen.Model.Testing.Enum
{
    public enum QuestionSmallType
    {
        SINGLE,
        MULTIPLE,
        JUDGEMENT,
        SUBJECTIVE
    }
}
