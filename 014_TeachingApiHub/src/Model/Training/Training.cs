/*
 * Describes a training exercise linked to a testing ID, with a sub-type enum and a status kept as
 * a string.
 */
namespace Teaching.ApiHub.Model.Training
{
    public class Training
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string TestingId { get; set; }
        public string TrainingStatus { get; set; }
        public TrainingSubType TrainingSubType { get; set; }
    }

    public enum TrainingStatus
    {
        /// <summary>
        /// 已结束
        /// </summary>
        IN_PROGRESS_ENDED
    }

    /// <summary>
    /// Explicit values start at 1, so a default(TrainingSubType) of 0 matches no named member.
    /// </summary>
    public enum TrainingSubType
    {
        /// <summary>
        /// 同步练习
        /// </summary>
        SYNCHRONOUS = 1,
        /// <summary>
        /// 分段练习
        /// </summary>
        PHASE = 2,
        /// <summary>
        /// 答题卡练习
        /// </summary>
        ANSWER_SHEET = 3
    }
}
