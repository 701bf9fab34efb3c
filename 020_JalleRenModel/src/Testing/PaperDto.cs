using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 试卷
    /// </summary>
    public class PaperDto
    {
        /// <summary>
        /// 试卷Id
        /// </summary>
        public string PaperId { get; set; }

        /// <summary>
        /// 试卷标题
        /// </summary>
        public string Title { get; set; } = "临时试卷";

        /// <summary>
        /// 自建试卷
        /// </summary>
        public bool QbmCustom { get; set; } = true;

        /// <summary>
        /// 是否来自移动端创建
        /// </summary>
        public bool FromMobile { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// Title defaults to "临时试卷" and QbmCustom to true unless they are set after construction.
        /// </summary>
        public PaperDto(string paperId)
        {
            PaperId = paperId;
        }
    }
}
