using JalleRen.Model.Testing.Enum;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// Parameters for publishing a test; "M" in the comments marks a required field.
    /// </summary>
    public class PublishTestingDto
    {
        //字段是否必填 M  ：必填字段 -：可空字段

        /// <summary>
        /// 组卷ID <课堂互动不需要此字段> M
        /// </summary>
        public string PaperId { get; set; }

        /// <summary>
        /// 练习 M
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// 学生列表 - 练习需要
        /// </summary>
        public List<StudentDto> Students { get; set; } = new List<StudentDto>();

        /// <summary>
        /// 测评模式 M
        /// </summary>
        public TestingMode TestingMode { get; set; }

        /// <summary>
        /// 测评来源 M
        /// </summary>
        public TestingSource TestingSource { get; set; }

        public PublishTestingDto()
        {
            // Resets Students to a new empty list, the same as its initializer does.
            Students = new List<StudentDto>();
        }
    }
}
