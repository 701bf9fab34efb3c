/*
 * Forms a subjective answer can take: text, image or web page.
 */
namespace Teaching.Model.Testing.Enum
{
    public enum SubjectiveAnswerType
    {
        Text, Image, WebPage
    }
}
