using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 远程作课
    /// </summary>
    public class RemoteTesting
    {
        /// <summary>
        /// Local record id, separate from PaperId and StorageId.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 课件id
        /// </summary>
        public string StorageId { get; set; }

        /// <summary>
        /// 组卷Id
        /// </summary>
        public string PaperId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 试题数
        /// </summary>
        public int QuestionTotal { get; set; }

        /// <summary>
        /// 课程Id
        /// </summary>
        public int CourseId { get; set; }

        /// <summary>
        /// 课程包Id
        /// </summary>
        public int SubjectId { get; set; }

        /// <summary>
        /// 模式 快速测评，课堂互动等
        /// </summary>
        public TestingMode Model { get; set; }
    }
}
