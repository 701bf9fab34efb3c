namespace Teaching.Model.Testing
{
    /// <summary>
    /// 学生考点实体
    /// </summary>
    public class StudentKnowledgePoint
    {
        /// <summary>
        /// unid
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Test the knowledge point statistics belong to.
        /// </summary>
        public string HomeworkId { get; set; }

        /// <summary>
        /// 考点Id
        /// </summary>
        public string KnowledgePointId { get; set; }

        /// <summary>
        /// 考点名称
        /// </summary>
        public string KnowledgePointName { get; set; }

        /// <summary>
        /// Student these counts are for; one row per student and knowledge point.
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 客观题数量
        /// </summary>
        public int ObjectiveQuestionCount { get; set; }

        /// <summary>
        /// 客观题答对数量
        /// </summary>
        public int CorrectObjectiveQuestionCount { get; set; }

        /// <summary>
        /// 客观题部分答对数量
        /// </summary>
        public int PartialCorrectObjectiveQuestionCount { get; set; }
    }
}
