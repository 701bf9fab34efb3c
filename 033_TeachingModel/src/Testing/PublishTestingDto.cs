using System.Collections.Generic;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 发布试卷
    /// </summary>
    public class PublishTestingDto
    {
        /// <summary>
        /// Students is set both by its initializer and here; either way it is never null after
        /// construction.
        /// </summary>
        public PublishTestingDto()
        {
            // Replaces the list from the initializer, so callers get a fresh empty list.
            Students = new List<StudentDto>();
        }

        /// <summary>
        /// 学生列表
        /// </summary>
        public List<StudentDto> Students { get; set; } = new List<StudentDto>();

        /// <summary>
        /// 试卷Id
        /// </summary>
        public string PaperId { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// 报告样式
        /// </summary>
        public TestingMode TestingMode { get; set; }

        /// <summary>
        /// 试题来源
        /// </summary>
        public TestingSource TestingSource { get; set; }
    }
}
