/*
 * One media attachment of a question, with position, size and duration as integers and title,
 * source and type as strings.
 */
namespace Teaching.Model.Testing
{
    /// <summary>
    /// 试题媒体
    /// </summary>
    public class QuestionMedias
    {
        public int index { get; set; }

        public int fileSize { get; set; }

        public int duration { get; set; }

        public string title { get; set; }

        public string src { get; set; }

        public string mediaType { get; set; }
    }
}
