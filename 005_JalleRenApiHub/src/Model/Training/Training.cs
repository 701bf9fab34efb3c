/*
 * A training item with string ids, a name, a status string and a TrainingSubType value.
 */
namespace JalleRen.ApiHub.Model.Training
{
    public class Training
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public string TestingId { get; set; }
        public string TrainingStatus { get; set; }
        public TrainingSubType TrainingSubType { get; set; }
    }

}
