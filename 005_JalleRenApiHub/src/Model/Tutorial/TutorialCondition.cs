/*
 * Filter for the tutorial list that adds course, class, state and a start and end time range, held
 * as strings, to the inherited Pagination fields.
 */
namespace JalleRen.ApiHub.Model.Tutorial
{
    public class TutorialCondition : Pagination
    {
        public int CourseId { get; set; }

        public int ClassId { get; set; }

        public int TutorialState { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
