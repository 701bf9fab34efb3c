using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 测评排行返回的父类
    /// </summary>
    public class SimpleTesting
    {
        /// <summary>
        /// Tilte is the name used here, so renaming it would change the JSON key. PaperId is an int
        /// here but a string in the other DTOs.
        /// </summary>
        public string Id { get; set; }

        public string Tilte { get; set; }

        /// <summary>
        /// 试题数
        /// </summary>
        public int QuestionTotal { get; set; }

        public int ClassId { get; set; }

        public int GradeId { get; set; }

        public int SubjectId { get; set; }

        /// <summary>
        /// 测评模式 快速测评，课堂互动等
        /// </summary>
        public TestingMode Model { get; set; }

        /// <summary>
        /// 测评类型 测评，作业，导学案，巩固练习
        /// </summary>
        public TestingType TestingType { get; set; }

        /// <summary>
        /// 组卷Id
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
