namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 知识点
    /// </summary>
    public class StudentKnowledgePoint
    {
        /// <summary>
        /// 每一特定作业里的每一知识点的信息Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 作业ID，因为每一特定作业里的每一知识点的信息里都需要一个列来存储唯一的作业ID
        /// </summary>
        public string HomeworkId { get; set; }

        /// <summary>
        /// 知识点ID
        /// </summary>
        public string KnowledgePointId { get; set; }

        /// <summary>
        /// 知识点名称
        /// </summary>
        public string KnowledgePointName { get; set; }

        /// <summary>
        /// 该知识点在该作业中的客观题目数量
        /// </summary>
        public int ObjectiveQuestionCount { get; set; }

        /// <summary>
        ///： 该知识点在该作业中的客观题目数量，其中学生作答正确的客观题数量
        /// </summary>
        public int CorrectObjectiveQuestionCount { get; set; }

        /// <summary>
        /// 该知识点在该作业中的客观题目数量，其中学生作答部分正确的客观题数量
        /// </summary>
        public int PartialCorrectObjectiveQuestionCount { get; set; }

        /// <summary>
        /// 学生的ID
        /// </summary>
        public string StudentId { get; set; }
    }
}
