/*
 * Query for the training list: course and class ids, a TrainingStatus filter and pageIndex and
 * pageSize paging, all with lower-case names.
 */
namespace JalleRen.ApiHub.Model.Training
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
