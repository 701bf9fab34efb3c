using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 简单的试题
    /// </summary>
    public class SimpleTesting
    {
        /// <summary>
        /// 试题Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Test title; the property name is spelled Tilte and serializers use it as written.
        /// </summary>
        public string Tilte { get; set; }

        /// <summary>
        /// 题目总数
        /// </summary>
        public int QuestionTotal { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public int ClassId { get; set; }

        /// <summary>
        /// Grade id, kept alongside ClassId and SubjectId.
        /// </summary>
        public int GradeId { get; set; }

        /// <summary>
        /// 课程Id
        /// </summary>
        public int SubjectId { get; set; }

        /// <summary>
        /// 报告样式
        /// </summary>
        public TestingMode Model { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public TestingType TestingType { get; set; }

        /// <summary>
        /// 试卷Id
        /// </summary>
        public int PaperId { get; set; }

        /// <summary>
        /// 试卷来源 
        /// </summary>
        public string PaperSource { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }
    }
}
