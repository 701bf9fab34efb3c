/*
 * Filter for listing the trainings of a course and class by status, paged by pageIndex and
 * pageSize.
 */
namespace Teaching.ApiHub.Model.Training
{
    public class TrainingCondition
    {
        public int courseId { get; set; }
        public int classId { get; set; }
        public TrainingStatus trainingStatus { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
    }
}
