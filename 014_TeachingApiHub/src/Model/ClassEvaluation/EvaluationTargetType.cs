namespace Teaching.ApiHub.Model.ClassEvaluation
{
    public enum EvaluationTargetType
    {
        /// <summary>
        /// 学生
        /// </summary>
        STUDENT,
        /// <summary>
        /// 组
        /// </summary>
        GROUP
    }
}
