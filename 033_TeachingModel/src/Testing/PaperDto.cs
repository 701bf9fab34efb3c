/*
 * Describes a paper by its id, which the only constructor requires; the title defaults to the
 * fixed "temporary paper" label and QbmCustom defaults to true.
 */
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 试卷
    /// </summary>
    public class PaperDto
    {
        public PaperDto(string paperId)
        {
            this.PaperId = paperId;
        }

        /// <summary>
        /// 试卷Id
        /// </summary>
        public string PaperId { get; set; }

        public bool FromMobile { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// 试卷标题
        /// </summary>
        public string Title { get; set; } = "临时试卷";

        public bool QbmCustom { get; set; } = true;
    }
}
