/*
 * Splits questions into objective and subjective categories.
 */
namespace JalleRen.Model.Testing.Enum
{
    public enum QuestionCategory
    {
        OBJECTIVE,
        SUBJECTIVE
    }
}
