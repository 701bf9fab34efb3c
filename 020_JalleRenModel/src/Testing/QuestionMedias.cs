/*
 * Media entry of a report with index, size, duration, title, source and type; the lower-case names
 * serialize unchanged.
 */
namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 报告中含有的多媒体信息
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
